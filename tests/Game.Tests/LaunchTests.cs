using Xunit;

public class LaunchTests
{
	[Fact]
	public void FirstLaunchOffersFacebookThenTitleOpensHomeWithStartingCoins()
	{
		string data;
		using (GameRun game = new GameRun())
		{
			data = game.DataFolder;
			string title = game.Do("wait 8", "screen");
			Assert.Contains("screens: GuiTitle, GuiAlert", title);
			Assert.Contains("\"Unlock Achievements!!\"", title);
			Assert.Contains("\"Connect with Facebook\"", title);

			game.Do("tap btn_no", "wait 1");
			Assert.DoesNotContain("GuiAlert", game.Screen());

			string home = game.Do("tap title", "wait 3", "screen");
			Assert.Contains("screens: GuiHome", home);
			Assert.Contains("/coins = \"2000\"", home);
			Assert.Contains("\"Brian\"", home);
		}
		using (GameRun again = new GameRun(data))
		{
			string title = again.Do("wait 8", "screen");
			Assert.Contains("GuiTitle", title);
			Assert.DoesNotContain("GuiAlert", title);
		}
	}
}
