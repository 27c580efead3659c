using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RunTests
{
	/// <summary>Home, play, and through the cutscene and the 3-2-1 until the player runs.</summary>
	static GameRun StartRun(int medpacks = 0)
	{
		GameRun game = new GameRun().ToHome();
		// The count is set before play so the run, and any continue panel, starts with exactly
		// this many medpacks.
		User.sInstance.SetItemCount("Medpack", medpacks);
		// Seven seconds covers the cutscene and the 3-2-1; the assert below fails if play ends up
		// in any other level.
		game.Do("tap btn_play", "wait 7");
		Assert.Equal("InGame", Application.loadedLevelName);
		return game;
	}

	/// <summary>
	/// Read again on each use so every assertion sees the stats of the current run.
	/// </summary>
	static GameStats Stats { get { return User.sInstance.GetGameStats(); } }
	static Vector3 Player { get { return ErController.sInstance.transform.position; } }

	[Fact]
	public void PlayerRunsChangesLaneJumpsRollsAndCollectsGems()
	{
		using (GameRun game = StartRun())
		{
			Assert.True(ErController.sInstance.GetIsRunning());
			Assert.True(ErController.sInstance.GetVelocityZ() > 0);

			game.Do("swipe up", "wait 0.2");
			Assert.True(Player.y > 1f);
			Assert.Equal(1, Stats.GetJumps());
			// The 1.3 s wait lets the jump land, so the swipe down counts as a roll.
			game.Do("wait 1.3", "swipe down", "wait 0.2");
			Assert.Equal(1, Stats.GetRolls());
			game.Do("wait 0.5", "swipe left", "wait 0.5");
			Assert.True(Player.x < -5f);

			// The left lane is the last: once the chaser has dropped back, a swipe further left
			// bumps at the edge and keeps the player there.
			game.Do("wait 1.6", "swipe left", "wait 0.5");
			// Checked to one decimal place: the player stays in the edge lane at -11 and does not
			// leave the track.
			Assert.Equal(-11f, Player.x, 1);
			Assert.True(ErController.sInstance.GetIsRunning());

			Assert.True(Stats.GetGems() > 0);
			Assert.True(Stats.GetScore() > 0);
			string hud = game.Screen();
			Assert.Contains("iconGems/gems = \"" + Stats.GetGems() + "\"", hud);
			// The pattern needs a non-zero score with no leading zero.
			Assert.Matches("iconScore/score = \"[1-9][0-9]*\"", hud);
		}
	}
}

public class CrashTests
{
	static GameStats Stats { get { return User.sInstance.GetGameStats(); } }
	/// <summary>
	/// Reads a private field by name, so renaming it or changing its type breaks these tests with a
	/// null or cast error.
	/// </summary>
	static List<GameObject>[] Pool(string name) { return (List<GameObject>[])typeof(ErChunkManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ErChunkManager.sInstance); }

	/// <summary>A run that jumps the first barrier and then runs head-on into the wall past the first chunk.</summary>
	internal static GameRun CrashIntoWall(int medpacks)
	{
		GameRun game = new GameRun().ToHome();
		User.sInstance.SetItemCount("Medpack", medpacks);
		game.Do("tap btn_play", "wait 7", "swipe up");
		// Capped at 300 frames so a run that never crashes fails on the assert below instead of
		// looping forever.
		for (int frames = 0; frames < 300 && ErController.sInstance.GetIsRunning(); frames++)
			Engine.Frame();
		Assert.False(ErController.sInstance.GetIsRunning());
		// Past 240 means the barrier was jumped and the crash came at the wall, not at the first
		// obstacle.
		Assert.True(Stats.GetDistance() > 240);
		// The continue and no buttons take presses 1 and 1.5 seconds after they show.
		game.Do("wait 1.6");
		return game;
	}

	[Fact]
	public void ContinueSpendsAMedpackAndTheRunGoesOn()
	{
		using (GameRun game = CrashIntoWall(3))
		{
			string panel = game.Screen();
			// The first continue costs 1 of the 3 medpacks shown.
			Assert.Contains("continue_panel/cost = \"1\"", panel);
			Assert.Contains("continue_panel/medpacks = \"3\"", panel);
			game.Do("tap continue", "wait 1");
			Assert.True(ErController.sInstance.GetIsRunning());
			Assert.Equal(2, User.sInstance.GetItemCount("Medpack"));
			Assert.Equal(1, Stats.GetMedpacks());

			// A restart after the continue pools each part once, whether free or in use.
			game.Do("tap pause", "wait 1", "tap restart", "wait 0.5", "tap btn_yes", "wait 2");
			// Union drops duplicates, so the counts match only when no part sits twice in one list
			// or in both lists.
			List<GameObject>[] free = Pool("mFreeParts"), used = Pool("mUsedParts");
			for (int i = 0; i < free.Length; i++)
				Assert.Equal(free[i].Count + used[i].Count, free[i].Union(used[i]).Count());
		}
	}

	[Fact]
	public void ACrashInTheAirDropsThePlayerToTheFloor()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			// The second jump meets the wall at 300 on its way up.
			game.Do("tap btn_play", "wait 7", "swipe up", "wait 3.85", "swipe up", "wait 1");
			Assert.False(ErController.sInstance.GetIsRunning());
			// A crash in mid-jump must still leave the player within 0.01 of the floor.
			Assert.InRange(ErController.sInstance.transform.position.y, -0.01f, 0.01f);
		}
	}

	[Fact]
	public void ContinueWithoutMedpacksGoesToBillingWhichAnswersUnpaidAndTheRunEnds()
	{
		using (GameRun game = CrashIntoWall(0))
		{
			game.Do("tap continue", "wait 1");
			// With no medpacks, the continue asks billing for a medpack instead of spending one.
			Assert.Contains(game.Log, line => line.Contains("purchaseProduct medpack_01"));
			Assert.False(ErController.sInstance.GetIsRunning());
			Assert.Equal(0, User.sInstance.GetItemCount("Medpack"));
			// After the unpaid answer, the alert is dismissed and the run ends in the results.
			game.Do("alert Continue", "wait 12");
			Assert.Contains("screens: GuiResults", game.Screen());
		}
	}

	[Fact]
	public void ResultsAddTheGemsToTheCoinsSaveTheHighScoreAndGoHomeOrPlayAgain()
	{
		using (GameRun game = CrashIntoWall(0))
		{
			game.Do("tap no", "wait 2");
			int gems = Stats.GetGems();
			string results = game.Screen();
			Assert.Contains("screens: GuiResults", results);
			Assert.Contains("uiEndGame(Clone)/gems = \"" + gems + "\"", results);
			Assert.True(gems > 0);
			// Coins start at 2000 at home, so the run's gems are added once: 2000 + gems.
			Assert.Equal(2000 + gems, User.sInstance.GetGems());
			Assert.True(User.sInstance.GetHighScore(-1) > 0);
			Assert.Contains("NEW HIGH SCORE", results);

			game.Do("tap play", "wait 2");
			Assert.Equal("InGame", Application.loadedLevelName);
			// Play again starts a fresh run with the gem count back at 0.
			Assert.Equal(0, Stats.GetGems());
		}
		using (GameRun game = CrashIntoWall(0))
		{
			game.Do("tap no", "wait 2", "tap home", "wait 3");
			// Going home passes through the Transition level before the home screen.
			Assert.Equal("Transition", Application.loadedLevelName);
			Assert.Contains("screens: GuiHome", game.Screen());
		}
	}

	[Fact]
	public void ARunsScoreReachesGooglePlayWhoseBoardFillsTheResultsAndShowsOnItsButton()
	{
		using (GameRun game = CrashIntoWall(0))
		{
			game.Do("tap no", "wait 2");
			// The score sent is the saved high score.
			Assert.Contains("PlayGameServices.submitScore LEADERBOARD_ID_ANY " + User.sInstance.GetHighScore(-1), game.Log);
			Assert.Contains("leaderboard/slot0/name = \"Player\"", game.Screen());
			game.Do("tap googleplay", "wait 1");
			Assert.Contains("PlayGameServices.showLeaderboards", game.Log);
		}
	}

	[Fact]
	public void PauseRestartsOrResumesAfterTheCountdownOrGoesHome()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			game.Do("tap btn_play", "wait 7.5", "tap pause", "wait 1");
			Assert.Contains("screens: GuiInGame, GuiPaused", game.Screen());
			// While the game is paused, the distance must not move over the next second.
			float distance = Stats.GetDistance();
			game.Do("wait 1");
			Assert.Equal(distance, Stats.GetDistance());

			// Restart begins a new run, so the distance falls below the paused one.
			game.Do("tap restart", "wait 0.5", "tap btn_yes", "wait 2");
			Assert.True(Stats.GetDistance() < distance);

			game.Do("wait 4", "tap pause", "wait 1", "tap musicMute");
			Assert.True(MusicTrackManager.sInstance.IsMute());
			distance = Stats.GetDistance();
			// Exit resumes only after a countdown: the distance holds for 0.5 s and has grown by 2
			// s.
			game.Do("tap exit", "wait 0.5");
			Assert.Equal(distance, Stats.GetDistance());
			game.Do("wait 1.5");
			Assert.True(Stats.GetDistance() > distance);
		}
		using (GameRun game = new GameRun().ToHome())
		{
			game.Do("tap btn_play", "wait 7.5", "tap pause", "wait 1", "tap home", "wait 0.5", "tap btn_yes", "wait 3");
			Assert.Contains("screens: GuiHome", game.Screen());
		}
	}

	[Fact]
	public void AQuickResumeKeepsTheRunsMusic()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			game.Do("tap btn_play", "wait 7.5", "tap pause", "wait 0.7", "tap exit", "wait 3");
			// Resumed within 0.7 s, the game music keeps its volume of 0.5.
			Assert.Contains("audio: MusicTrackManager/Game volume 0.5", game.Screen());
		}
	}
}

public class RunRuleTests
{
	static GameStats Stats { get { return User.sInstance.GetGameStats(); } }

	/// <summary>A solid obstacle riding on the chunk ahead, which scrolls toward the player.</summary>
	static void PlaceObstacle(Vector3 position, Vector3 size)
	{
		GameObject block = new GameObject("test_block");
		block.layer = 12;
		block.AddComponent<BoxCollider>().size = size;
		block.transform.position = position;
		Transform a = GameObject.Find("Chunk_A").transform, b = GameObject.Find("Chunk_B").transform;
		// Parented to the chunk further ahead (greater z) so that it scrolls toward the player
		// with the track.
		block.transform.parent = a.position.z > b.position.z ? a : b;
	}

	[Fact]
	public void ASideHitBumpsBackToTheLaneAndAHeadOnHitCrashes()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			// Over the first barrier, then into the left lane past the chase at the start.
			game.Do("tap btn_play", "wait 7", "swipe up", "wait 3.5", "swipe left", "wait 0.9");
			Assert.True(ErController.sInstance.GetIsRunning());

			// Spans x -2 to 2 and z -10 to 20 in the middle lane, so the swipe right hits its side
			// and the player is bumped back to -11.
			PlaceObstacle(new Vector3(0, 3, 5), new Vector3(4, 6, 30));
			game.Do("swipe right", "wait 0.5");
			Assert.True(ErController.sInstance.GetIsRunning());
			Assert.Equal(-11f, ErController.sInstance.GetTargetX());

			// Only 2 deep and in the left lane, so the player meets its front face and crashes.
			PlaceObstacle(new Vector3(-11, 3, 20), new Vector3(4, 6, 2));
			for (int frames = 0; frames < 60 && ErController.sInstance.GetIsRunning(); frames++)
				Engine.Frame();
			Assert.False(ErController.sInstance.GetIsRunning());
			// A crash under 380 shows that this block, not the wall further on, stopped the run.
			Assert.True(Stats.GetDistance() < 380);
		}
	}

	[Fact]
	public void ContinueCostsMoreMedpacksTheMoreBagsWerePassed()
	{
		using (GameRun game = CrashTests.CrashIntoWall(5))
		{
			// Set after the crash, so the price at the tap reflects 15 bags: the continue takes 2
			// of the 5 medpacks, against 1 in the three-medpack case.
			typeof(ErChunkManager).GetField("mTotalBags", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ErChunkManager.sInstance, 15);
			game.Do("tap continue", "wait 1");
			Assert.True(ErController.sInstance.GetIsRunning());
			Assert.Equal(3, User.sInstance.GetItemCount("Medpack"));
		}
	}

	[Fact]
	public void ScoreIsWholeDistanceTimesTheKillMultiplierAndGemsTimesTheCoinMultiplier()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			GameStats stats = new GameStats();
			stats.Reset();
			// Score takes the whole part of the distance: 10.6 scores 10, and 10.6 + 0.5 = 11.1
			// scores 11.
			stats.IncrementDistance(10.6f);
			Assert.Equal(10, stats.GetScore());
			stats.IncrementDistance(0.5f);
			Assert.Equal(11, stats.GetScore());

			// Kills raise the multiplier at User.numZombiesNextMultiplier (100, then 250 more).
			for (int i = 0; i < 99; i++)
				stats.IncrementInsects();
			Assert.Equal(1, stats.GetMultiplier());
			stats.IncrementInsects();
			Assert.Equal(2, stats.GetMultiplier());
			stats.IncrementDistance(2f);
			// Only distance run after the raise counts double: 11 + 2 × 2 = 15.
			Assert.Equal(15, stats.GetScore());

			stats.IncrementGems(3);
			stats.SetCoinMultiplier(2);
			stats.IncrementGems(3);
			// The coin multiplier applies only to later gems: 3 + 3 × 2 = 9.
			Assert.Equal(9, stats.GetGems());

			stats.IncrementZombieHeads();
			stats.Reset();
			Assert.Equal(0, stats.GetZombieHeads());
			Assert.Equal(0, stats.GetScore());
		}
	}
}

public class CutsceneTests
{
	[Fact]
	public void IntroOpensTheDoorMovesTheRunnersToTheirGoalsThenSendsGo()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			game.Do("tap btn_play", "wait 2");
			CutsceneManager cutscene = (CutsceneManager)Object.FindObjectOfType(typeof(CutsceneManager));
			Assert.True(cutscene.doorRig.animation.IsPlaying("door_open"));
			Assert.True(cutscene.soldiers[0].animation.IsPlaying("soldier_run"));
			Assert.True(cutscene.soldiers[1].animation.IsPlaying("soldier_walk"));
			Assert.Equal(cutscene.igorStart.position, cutscene.mPlayer.transform.position);
			Vector3 soldier = cutscene.soldiers[0].transform.position;

			// Halfway through the 2 s move.
			game.Do("wait 2.4");
			Assert.Equal(Vector3.Lerp(cutscene.gruntAStart.position, cutscene.gruntAGoal.position, 0.5f).z, cutscene.gruntA.transform.position.z, 0);
			// Six units moved in the first 2.4 s of the move.
			Assert.Equal(6f, cutscene.soldiers[0].transform.position.z - soldier.z, 0);
			Assert.False(ErController.sInstance.GetIsRunning());

			game.Do("wait 1.2");
			// Running starts 5.6 s after play, and by then the cutscene's own follow camera is
			// off.
			Assert.True(ErController.sInstance.GetIsRunning());
			Assert.False(cutscene.erFollowCamera.enabled);
			game.Do("wait 3");
			// Unity's == reports a destroyed object as null, so this checks that the cutscene was
			// destroyed; Assert.Null would still see a live reference.
			Assert.True(cutscene == null);
			Assert.True(Camera.main.GetComponent<ErFollowCamera>().enabled);
		}
	}
}
