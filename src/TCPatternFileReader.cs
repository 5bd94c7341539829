using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads one Toxicity Challenge pattern file (TCPatterns/*.xml under the game's data folder) in the
/// background: poll IsDone each frame; once done, Pattern holds the pattern unless IsCorrupt. The
/// file is a TCPatterns.Pattern in XML, its elements named after the pattern's fields (Name,
/// Difficulty, Types, Splines with their Slots, EntryGroups and Codes).
/// </summary>
public class TCPatternFileReader
{
	private static readonly XmlSerializer sSerializer = new XmlSerializer(typeof(TCPatterns.Pattern));

	private string _path;
	private WWW _www;
	private bool _isParsed;
	private bool _isCorrupt;
	private TCPatterns.Pattern _pattern;

	public TCPatternFileReader(string path)
	{
		_path = path;
		_www = new WWW("file://" + path);
	}

	public TCPatterns.Pattern Pattern
	{
		get { return _pattern; }
	}

	public bool IsDone()
	{
		if (!_www.isDone)
		{
			return false;
		}

		if (!_isParsed)
		{
			Parse();
		}
		return true;
	}

	/// <summary>
	/// A file that could not be read or is no pattern.
	/// </summary>
	public bool IsCorrupt()
	{
		return _isCorrupt;
	}

	private void Parse()
	{
		_isParsed = true;

		if (!string.IsNullOrEmpty(_www.error))
		{
			Debug.LogError(string.Format("TCPatternFileReader: {0}\n", _www.error));
			_isCorrupt = true;
		}
		else
		{
			try
			{
				using (MemoryStream stream = new MemoryStream(_www.bytes))
				{
					_pattern = sSerializer.Deserialize(stream) as TCPatterns.Pattern;
				}
			}
			catch (InvalidOperationException e)
			{
				Debug.LogError(string.Format("TCPatternFileReader: {0} {1}\n", _path, e.Message));
			}
			_isCorrupt = _pattern == null;
		}

		_www.Dispose();
	}
}
