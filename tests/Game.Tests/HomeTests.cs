using System.IO;
using UnityEngine;
using Xunit;

public class HomeTests
{
	[Fact]
	public void ArrowsAndSwipeStepCharactersAndTheChoiceIsSaved()
	{
		string data;
		using (GameRun game = new GameRun().ToHome())
		{
			data = game.DataFolder;
			string owned = game.Screen();
			Assert.Contains("/btn_play", owned);
			Assert.DoesNotContain("/btn_unlock", owned);

			// Character 0 is owned from the start. Character 1 is locked, so it shows unlock
			// instead of play.
			game.Do("tap btn_next", "wait 1");
			Assert.Equal(1, User.sInstance.GetCharacterId());
			string locked = game.Screen();
			Assert.Contains("/btn_unlock", locked);
			Assert.DoesNotContain("/btn_play", locked);

			// Stepping back past the first wraps round to the last.
			game.Do("tap btn_prev", "wait 1", "tap btn_prev", "wait 1");
			Assert.Equal(4, User.sInstance.GetCharacterId());
			// Swipe left steps forward and wraps 4 to 0. Swipe right steps back.
			game.Do("swipe left character_selector", "wait 1");
			Assert.Equal(0, User.sInstance.GetCharacterId());
			game.Do("swipe right character_selector");
			Assert.Equal(4, User.sInstance.GetCharacterId());
		}
		// A new run over the same folder reads the saved choice.
		using (GameRun again = new GameRun(data))
			Assert.Equal(4, User.sInstance.GetCharacterId());
	}

	[Fact]
	public void UnlockTakesTheFirstCostInCoinsOrShowsNotEnough()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			// The starting 2000 coins fall short of the 5000 first cost.
			game.Do("tap btn_next", "tap btn_unlock");
			Assert.Contains("alert: Not enough coins - You need 5000 coins", game.Screen());
			game.Do("alert Cancel");
			Assert.Equal(0, User.sInstance.GetItemCount("Character1"));

			User.sInstance.SetGems(20000);
			game.Do("tap btn_unlock");
			Assert.Contains("alert: Purchase - How would you like to pay?", game.Screen());
			game.Do("alert BUY for 5000 coins", "wait 1");
			// 20000 − 5000.
			Assert.Equal(15000, User.sInstance.GetGems());
			Assert.Equal(1, User.sInstance.GetItemCount("Character1"));
			Assert.Contains("/btn_play", game.Screen());
			// The new balance is also stored in the obscured prefs, not only in memory.
			Assert.Equal(15000, CodeStage.AntiCheat.PlayerPrefsObscured.GetInt("coins", -1));
		}
	}

	[Fact]
	public void UnlockWithMoneyGoesToBillingWhichAnswersUnpaid()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			// Billing answers unpaid, so nothing is unlocked and coins stay at 2000.
			game.Do("tap btn_next", "tap btn_unlock", "alert BUY for $1.99", "wait 1");
			Assert.Contains("alert: Purchase Failed", game.Screen());
			Assert.Equal(0, User.sInstance.GetItemCount("Character1"));
			Assert.Equal(2000, User.sInstance.GetGems());
			// Analytics reach the Java agent with their parameters.
			Assert.Contains("AndroidJavaClass com.flurry.android.FlurryAgent CallStatic logEvent(Buy character IAP Click, {name=Unlock_Character1})", game.Log);
		}
	}

	[Fact]
	public void OptionsMuteHoldsOnTheNextStartAndHomeReturnsHome()
	{
		string data;
		using (GameRun game = new GameRun().ToHome())
		{
			data = game.DataFolder;
			game.Do("tap btn_options", "wait 1", "tap btn_music", "tap btn_sfx");
			Assert.True(MusicTrackManager.sInstance.IsMute());
			Assert.True(So.und.IsMute());
			game.Do("tap btn_home", "wait 1");
			string home = game.Screen();
			Assert.Contains("screens: GuiHome, GuiOptions", home);
			Assert.DoesNotContain("already exists", string.Join("\n", game.Log));
		}
		using (GameRun again = new GameRun(data))
		{
			// The saved mute holds from the start: the menu track plays at volume 0 instead of
			// 0.5.
			Assert.Contains("audio: MusicTrackManager/Menu volume 0\n", again.Do("wait 8", "screen").Replace("\r", ""));
			Assert.True(MusicTrackManager.sInstance.IsMute());
		}
	}

	[Fact]
	public void FeedbackFormSendsTheTypedTextAndAnEmptyFormCannotBeSent()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			game.Do("tap btn_options", "wait 1", "tap btn_email");
			Assert.Contains("gui: Button: Send", game.Screen());
			// With the text blank, the Send button is not offered, so an empty form cannot be
			// sent.
			game.Do("type ");
			Assert.DoesNotContain("gui: Button: Send", game.Screen());
			game.Do("type The reload is slow", "type #2 ann@example.com", "gui Send");
			Assert.Contains(game.Log, line => line.Contains("ParseCloud.feedback") && line.Contains("The reload is slow") && line.Contains("ann@example.com"));
			Assert.DoesNotContain("gui: ", game.Screen());
		}
	}

	[Fact]
	public void StatsShowSavedRecordsAndTheLeaderboard()
	{
		string data = Directory.CreateTempSubdirectory("game-test").FullName;
		// A saved leaderboard score gives the stats page a leaderboard to show.
		File.WriteAllText(Path.Combine(data, "gpg-scores.json"), "{\"LEADERBOARD_ID_0\": 12345}");
		using (GameRun game = new GameRun(data).ToHome())
		{
			string stats = game.Do("tap btn_stats", "wait 3", "screen");
			Assert.Contains("uiStats(Clone)/gems = \"0\"", stats);
			Assert.Contains("/slot0/name = \"Player\"", stats);
			game.Do("tap exit", "wait 1");
			Assert.StartsWith("screens: GuiHome, GuiOptions\n", game.Screen().Replace("\r", ""));
		}
	}

	[Fact]
	public void AchievementsShowTheRankTheNextRankAndItsRequirements()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			string page = game.Do("tap btn_achievement", "wait 2", "screen");
			Assert.Contains("current_name = \"Private\"", page);
			Assert.Contains("next_name = \"Private First Class\"", page);
			Assert.Contains("description = \"Kill Zombies in Single Run\"", page);
			Assert.Contains("description = \"Jumps in Single Run\"", page);
			game.Do("tap btn_exit", "wait 1");
			Assert.StartsWith("screens: GuiHome, GuiOptions\n", game.Screen().Replace("\r", ""));
		}
	}

	[Fact]
	public void TheHiddenDeveloperOverlayOnceShownAddsCoinsResetsTheUserAndStartsABag()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			Assert.DoesNotContain("gui: ", game.Screen());
			((DebugUI)Object.FindObjectOfType(typeof(DebugUI))).isHidden = false;
			game.Do("gui +1000Coins");
			// 2000 starting coins + 1000.
			Assert.Equal(3000, User.sInstance.GetGems());
			game.Do("gui ResetUser");
			// Reset brings coins back to the starting 2000.
			Assert.Equal(2000, User.sInstance.GetGems());
			game.Do("gui bag_1", "wait 3");
			Assert.Equal("InGame", Application.loadedLevelName);
			Assert.Equal(0, User.sStartBagIdx);
			// The choice is a static, which a new start of the program clears.
			User.sStartBagIdx = -1;
		}
	}
}
