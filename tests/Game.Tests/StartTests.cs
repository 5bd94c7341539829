using System;
using System.IO;
using UnityEngine;
using Xunit;

// The host is one engine for the whole process: tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

public class StartTests
{
	[Fact]
	public void TheGameStartsStepsFramesAndAnswersShowUntilItQuits()
	{
		Program.Start();
		Host.DataFolder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		StringWriter lo_Output = new StringWriter();

		Program.Run( new StringReader( "step 30\nshow\nquit\nstep 30\nshow\n" ), lo_Output );

		Assert.Contains( "time: 1.00", lo_Output.ToString() );
		Assert.DoesNotContain( "time: 2.00", lo_Output.ToString() );
		Assert.True( Host.QuitRequested );
	}
}
