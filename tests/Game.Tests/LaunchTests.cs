using UnityEngine;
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
			// The Facebook offer follows the 8-second title wait.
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
		// The offer is shown only on the first launch over a data folder.
		using (GameRun again = new GameRun(data))
		{
			string title = again.Do("wait 8", "screen");
			Assert.Contains("GuiTitle", title);
			Assert.DoesNotContain("GuiAlert", title);
		}
	}

	[Fact]
	public void GooglePlaySignInUnlocksTheAchievementsEarnedOffline()
	{
		string data;
		using (GameRun game = new GameRun().ToHome())
		{
			data = game.DataFolder;
			// The achievement is earned with no sign-in. The next run's sign-in during "wait 8"
			// must send it.
			User.sInstance.UnlockAchievement("achievement_money_bag");
		}
		using (GameRun again = new GameRun(data))
		{
			again.Do("wait 8");
			Assert.Contains("PlayGameServices.unlockAchievement ACHIEVEMENT_ID_1", again.Log);
		}
	}

	[Fact]
	public void BackKeyAsksToExitNoResumesAndYesQuits()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			// The exit prompt pauses with timeScale 0. No restores 1.
			game.Do("key escape");
			Assert.Contains("alert: Exit Game", game.Screen());
			Assert.Equal(0f, Time.timeScale);
			game.Do("alert No");
			Assert.Equal(1f, Time.timeScale);
			Assert.False(Engine.QuitRequested);
			game.Do("key escape", "alert Yes");
			Assert.True(Engine.QuitRequested);
		}
	}

	[Fact]
	public void MenuMusicPlaysOnTheTitleAndHomeAndGameMusicInARun()
	{
		using (GameRun game = new GameRun())
		{
			Assert.Contains("audio: MusicTrackManager/Menu volume 0.5", game.Do("wait 8", "screen"));
			game.ToHome();
			// Once a run starts, game music replaces menu music.
			game.Do("tap btn_play", "wait 7");
			string run = game.Screen();
			Assert.Contains("audio: MusicTrackManager/Game volume 0.5", run);
			Assert.DoesNotContain("MusicTrackManager/Menu", run);
		}
	}
}
