using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void HostRunsFramesUntilQuit()
	{
		EngineLoop.Reset();
		var output = new StringWriter();
		Assert.Equal(0, Program.Run(new StringReader("wait 2\nquit\nwait 5\n"), output));
		Assert.Equal(60, Time.frameCount);
		Assert.Equal("", output.ToString());
	}
}
