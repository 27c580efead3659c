using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs past the tutorial. Its first chunks come in a fixed order: zombie groups in the centre
/// lane at 90, 150 and 210 (right lane clear); an ammo crate at 270, barrels at 310 and 370, a
/// jug at 430, a zombie head on the right at 340 (left lane clear); a gem magnet at 510, a ruby
/// at 630, a hexa coin at 680; a portal across the lanes at 840. The player runs about 50 a
/// second from Go, 5.5 s after play.
/// </summary>
public class InRunTests
{
	static GameStats Stats { get { return User.sInstance.GetGameStats(); } }

	static GameRun StartRun(System.Action seed = null)
	{
		string data;
		using (GameRun first = new GameRun().ToHome())
		{
			data = first.DataFolder;
			PlayerPrefs.SetInt("saw_tutorial1", 1);
			if (seed != null)
				seed();
			User.sInstance.ParseSync();
		}
		GameRun game = new GameRun(data).ToHome(false);
		game.Do("tap btn_play");
		return game;
	}

	[Fact]
	public void MountSpendsADonkeyForItsTimeAndEndsWithInvincibility()
	{
		using (GameRun game = StartRun())
		{
			game.Do("wait 6.2", "tap powerup");
			Assert.True(ErController.sInstance.GetIsMounted());
			Assert.Equal(2, User.sInstance.GetItemCount("Donkey"));
			Assert.InRange(ErController.sInstance.GetMountTimeLeft(), 10f, 10.5f);

			// Clear lanes: the right one to 240, then the left one.
			game.Do("swipe right", "wait 3.5", "swipe left", "wait 0.5", "swipe left");
			float mounted = 4.5f;
			for (; ErController.sInstance.GetIsMounted() && mounted < 15; mounted += 1 / 30f)
				Engine.Frame();
			Assert.InRange(mounted, 10f, 11f);
			Assert.True(ErController.sInstance.GetIsRunning());
			Assert.True(ErController.sInstance.IsInvinsible());
		}
	}

	[Fact]
	public void MountAbsorbsTheFirstBumpAndBreaksZombiesHeadOn()
	{
		using (GameRun game = StartRun())
		{
			game.Do("wait 6.2", "tap powerup", "wait 6");
			Assert.True(ErController.sInstance.GetIsRunning());
			Assert.True(Stats.GetInsects() > 0);
		}
	}

	[Fact]
	public void ARideEndingInARollLeavesThePlayerRunningOnTheFloor()
	{
		using (GameRun game = StartRun())
		{
			// The roll starts half a second before the ride ends, at about 550.
			game.Do("wait 6.2", "tap powerup", "swipe right", "wait 3.5", "swipe left", "wait 0.5", "swipe left", "wait 5.15", "swipe down", "wait 0.5");
			Assert.False(ErController.sInstance.GetIsMounted());
			game.Do("wait 4.5");
			Assert.True(ErController.sInstance.GetIsRunning());
			Assert.InRange(ErController.sInstance.transform.position.y, -0.01f, 0.01f);
		}
	}

	[Fact]
	public void WithoutADonkeyThePowerUpDoesNothing()
	{
		using (GameRun game = StartRun(() => User.sInstance.SetItemCount("Donkey", 0)))
		{
			game.Do("wait 6.2", "tap powerup", "wait 0.5");
			Assert.False(ErController.sInstance.GetIsMounted());
			Assert.Equal(200, User.sInstance.GetItemCount("Grenade"));
		}
	}

	[Fact]
	public void CoinMultiplierDoublesTheGemsOfTheRestOfTheRun()
	{
		using (GameRun game = StartRun(() => User.sInstance.SetItemCount("CoinMultiplier", 1)))
		{
			game.Do("wait 4", "tap coinMultiplier", "wait 2.5", "swipe right", "wait 6");
			Assert.Equal(0, User.sInstance.GetItemCount("CoinMultiplier"));
			Assert.True(Stats.GetCrystals() > 0);
			Assert.Equal(2 * Stats.GetCrystals(), Stats.GetGems());
		}
	}

	[Fact]
	public void GrenadesSpendAmmoKillZombiesBreakBarrelsAndCratesRefill()
	{
		using (GameRun game = StartRun())
		{
			game.Do("wait 7", "tap World", "wait 1", "tap World", "wait 1", "tap World");
			Assert.Contains("iconBombs/bombs = \"197\"", game.Screen());
			Assert.True(Stats.GetInsects() >= 4);
			Assert.True(Stats.GetBarrels() >= 1);
			game.Do("wait 1.9");
			Assert.Contains("iconBombs/bombs = \"207\"", game.Screen());

			// The lone barrel at 310 breaks before the player reaches it: no bump, so no chase
			// beyond the one the run starts with.
			game.Do("tap World", "wait 0.5");
			Assert.Equal(2, Stats.GetBarrels());
			Assert.Equal(1, Stats.GetChasedCount());
		}
	}

	[Fact]
	public void EachShotgunPelletFliesAtHalfTheShotsSpeed()
	{
		using (GameRun game = StartRun())
		{
			// Nothing in the right lane stops the shot at once: run speed 50 plus 500, halved.
			game.Do("wait 6.2", "swipe right", "wait 1", "tap World");
			var pellets = Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>().Where(r => r.name.StartsWith("pellet") && !r.isKinematic);
			Assert.Equal(new[] { 275f, 275f, 275f }, pellets.Select(r => r.velocity.z));
		}
	}

	[Fact]
	public void ABumpWhileChasedEndsTheRunAndAContinueStartsAWholeChase()
	{
		using (GameRun game = StartRun(() => User.sInstance.SetItemCount("Medpack", 1)))
		{
			game.Do("wait 7", "tap World", "wait 1", "tap World", "wait 1", "tap World", "wait 5.1");
			Assert.False(ErController.sInstance.GetIsRunning());
			Assert.True(Stats.GetChasedCount() >= 1);

			// The chase ended by the crash does not cut the next one short.
			game.Do("wait 1.3", "tap continue", "wait 3");
			Assert.True(ErController.sInstance.GetIsRunning());
			Assert.True(User.sInstance.GetIsChased());
		}
	}

	[Fact]
	public void TheMagnetPullsGemsInAndRubiesAndHexaCoinsCountMore()
	{
		using (GameRun game = StartRun())
		{
			// Clear lanes to the magnet, ruby and hexa coin in the centre lane at 510, 630 and 680.
			game.Do("wait 6.2", "swipe right", "wait 3.5", "swipe left", "wait 0.5", "swipe left", "wait 4.2", "swipe right", "wait 3.8");
			// At 700 the trees passed at 490 and 530 are back in the pool before their chunk is.
			foreach (Transform part in GameObject.Find("Chunk_A").transform)
				Assert.False(part.name == "20" && part.gameObject.activeSelf);
			game.Do("wait 1.2");
			// A crystal counts 1, the ruby 5 and the hexa coin 30.
			Assert.Equal(1, Stats.GetGravityGems());
			Assert.Equal(1, Stats.GetHexaCoins());
			Assert.Equal(Stats.GetCrystals() + 5 + 30, Stats.GetGems());
		}
	}

	[Fact]
	public void ThePortalTakesTheRunUnderground()
	{
		using (GameRun game = StartRun())
		{
			game.Do("wait 6.5", "swipe right", "wait 3.2", "swipe left", "swipe left", "wait 12.5");
			Assert.True(ErController.sInstance.GetIsRunning());
			Assert.Equal(1, Stats.GetUndergrounds());
			Assert.True(ErController.sInstance.GetIsUnderground());
			// The developer's chunk display names the last two chunks built.
			Assert.Contains("gui: Label: safe_a:ug_mid:", game.Do("wait 2", "screen"));
		}
	}

	[Fact]
	public void ARunsStatsLevelThePlayerUp()
	{
		using (GameRun game = StartRun())
		{
			game.Do("wait 7", "tap World", "wait 1", "tap World", "wait 1", "tap World", "wait 1.9");
			for (int i = 0; i < 5; i++)
				game.Do("swipe up", "wait 1");
			for (int frames = 0; frames < 150 && User.sInstance.GetLevel() < 2; frames++)
				Engine.Frame();
			Assert.Equal(2, User.sInstance.GetLevel());
			Assert.Contains("LEVEL UP", game.Screen());
			Assert.Equal(2L, (long)Parse.ParseStore.Find("_User", Parse.ParseUser.CurrentUser.ObjectId)["level"]);
		}
	}
}
