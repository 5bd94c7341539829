using System.Text;
using System.Collections.Generic;

/// <summary>
/// Reads lines and key/value pairs from a byte array.
/// </summary>

public class TCByteReader
{
	private byte[] mBuffer;
	private int mOffset = 0;

	/// <summary>
	/// Byte array to use when populating the buffer.
	/// </summary>

	public TCByteReader (byte[] bytes)
	{
		this.mBuffer = bytes;
	}

    /// <summary>
    /// Text asset to use when populating the buffer.
    /// </summary>

    public TCByteReader (UnityEngine.TextAsset asset)
    {
        this.mBuffer = asset.bytes;
    }

	/// <summary>
	/// Whether there is more data left to parse.
	/// </summary>

	public bool canRead { get { return mBuffer != null && mOffset < this.mBuffer.Length; } }

	/// <summary>
	/// Decodes a byte range as UTF-8, so a multi-byte character split across line breaks cannot
	/// occur.
	/// </summary>
	static string ReadLine (byte[] buffer, int start, int count)
	{
		return Encoding.UTF8.GetString(buffer, start, count);
	}

	/// <summary>
	/// Read a single line from the buffer.
	/// </summary>

	public string ReadLine ()
	{
        // end scans ahead from mOffset. mOffset only moves once a whole line has been taken.
        int max = this.mBuffer.Length;
        int end = mOffset;
		
        if (end < max)
		{
            while (true)
			{
                if (end < max)
                {
                    int character = mBuffer[end++];

                    if (character != '\n' && character != '\r')
                    {
                        continue;
                    }
                }
                else
                {
                    // At end of data there is no break character to consume. Stepping past the end
                    // keeps the "- 1" below from dropping the last byte.
                    ++end;
                }

                string line = ReadLine(this.mBuffer, this.mOffset, end - this.mOffset - 1);
                this.mOffset = end;

                // For a CRLF pair, the '\n' after the '\r' is also skipped, so it does not produce
                // an empty line.
                if (end < max && mBuffer[end - 1] == '\r' && mBuffer[end] == '\n')
                {
                    ++this.mOffset;
                }

                return line;
            }
        }

		// Reached only when nothing is left; it returns null and keeps the reader at end.
		mOffset = max;
		return null;
    }

	/// <summary>
	/// Reads all remaining key = value lines into a dictionary.
	/// </summary>

	public Dictionary<string, string> ReadDictionary ()
	{
        Dictionary<string, string> dict = new Dictionary<string, string>();

		char[] separator = new char[] { '=' };

		while (this.canRead)
		{
			string line = ReadLine();
            
            if (line == null)
			{
                break;
            }

			// Ignore lines that have no equals sign
			string[] split = line.Split(separator, 2, System.StringSplitOptions.RemoveEmptyEntries);

            if (split.Length == 2)
			{
				string key = split[0].Trim();
				string val = split[1].Trim();

                dict[key] = val;
			}
		}
        
        return dict;
    }
}
