/*
 * Checks that closing the start dialog shows the home screen with 5 hints and the main and daily
 * level buttons.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartShowsTheHomeScreenWithTheConfigsHints()
	{
		GameHost.Start();
		string screen = GameHost.Do("tap btn_Close");
		Assert.Contains("[HomeScreen]", screen);
		Assert.Contains("  5\n", screen);
		Assert.Contains("btn_MainLevel", screen);
		Assert.Contains("btn_DailyLevel", screen);
	}
}
