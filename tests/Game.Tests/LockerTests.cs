using UnityEngine;
using Xunit;

public class LockerTests
{
	const string Heads = "tap ui_weapons(Clone)/head_items/";
	const string Weapons = "tap ui_weapons(Clone)/items/";

	/// <summary>
	/// The flag is set before the locker opens, so the item is offered for sale.
	/// </summary>
	static GameRun ToLocker(string purchasable = null)
	{
		GameRun game = new GameRun().ToHome();
		if (purchasable != null)
			User.sInstance.SetItemPurchasable(purchasable, 1);
		game.Do("tap btn_locker", "wait 2");
		return game;
	}

	[Fact]
	public void EachTabShowsOnlyItsItemsWithANoneSlotForCostumes()
	{
		using (GameRun game = ToLocker())
		{
			string weapons = game.Screen();
			Assert.Contains("\"Old School\"", weapons);
			Assert.Contains("\"Crossbow\"", weapons);
			Assert.DoesNotContain("\"Cap\"", weapons);

			string heads = game.Do("tap head_item", "screen");
			Assert.Contains("head_items/ui_weapons_item/title = \"None\"", heads);
			Assert.Contains("\"Cap\"", heads);
			Assert.Contains("\"Crown\"", heads);
			Assert.DoesNotContain("\"Crossbow\"", heads);
			Assert.DoesNotContain("\"Vest\"", heads);
		}
	}

	[Fact]
	public void BuyingACostumeTakesItsPriceOnceAndTooFewBonesOffersTheCoinStore()
	{
		using (GameRun game = ToLocker())
		{
			// The first costume slot is the Cap, Head0.
			game.Do("tap head_item", Heads + "ui_weapons_item(Clone)", "wait 1");
			Assert.Contains("upsell/title = \"Cap\"", game.Screen());

			// A new user has too few bones. Yes goes to the coin store.
			game.Do("tap buy_cash", "wait 1");
			Assert.Contains("alert: Not enough Bones", game.Screen());
			game.Do("alert Yes", "wait 1");
			Assert.Contains("GuiShop", game.Screen());
			Assert.Equal(0, User.sInstance.GetItemCount("Head0"));

			// Bought in that shop, the cap is not charged again on the panel left behind.
			game.Do("tap btn_items", "wait 1", "tap ui_store(Clone)/scroll/store_slot(Clone)#13/buttons/btn_buy_coins", "wait 2",
				"tap btn_exit", "wait 2", "tap buy_coins", "wait 1");
			Assert.Equal(1, User.sInstance.GetItemCount("Head0"));
			// 2000 − 1000 for the cap, charged only once.
			Assert.Equal(1000, User.sInstance.GetGems());
		}
		// On a fresh device the panel's coin buy also charges the 1000 only once.
		using (GameRun game = ToLocker())
		{
			game.Do("tap head_item", Heads + "ui_weapons_item(Clone)", "wait 1", "tap buy_coins", "wait 1");
			Assert.Equal(1, User.sInstance.GetItemCount("Head0"));
			Assert.Equal(1000, User.sInstance.GetGems());
		}
	}

	[Fact]
	public void WeaponUpgradesCostTheCurrentLevelsPriceInEitherCurrency()
	{
		using (GameRun game = ToLocker("Weapon1"))
		{
			User.sInstance.SetGems(30000);
			User.sInstance.SetCash(100);
			// The first coin tap buys the weapon for 2000. Each later tap upgrades at the current
			// level's price: 4000 coins, then 60 bones.
			game.Do(Weapons + "ui_weapons_item(Clone)", "wait 1", "tap buy_coins", "wait 1");
			Assert.Equal(1, User.sInstance.GetItemCount("Weapon1"));
			Assert.Equal(1, User.sInstance.GetItemUpgrade("Weapon1"));
			Assert.Equal(28000, User.sInstance.GetGems());

			game.Do("tap buy_coins", "wait 1");
			Assert.Equal(2, User.sInstance.GetItemUpgrade("Weapon1"));
			Assert.Equal(24000, User.sInstance.GetGems());

			game.Do("tap buy_cash", "wait 1");
			Assert.Equal(3, User.sInstance.GetItemUpgrade("Weapon1"));
			Assert.Equal(40, User.sInstance.GetCash());

			// 40 bones are too few for the next level, so nothing changes.
			game.Do("tap buy_cash", "wait 1");
			Assert.Contains("alert: Not enough Bones", game.Screen());
			Assert.Equal(3, User.sInstance.GetItemUpgrade("Weapon1"));
			Assert.Equal(40, User.sInstance.GetCash());
		}
	}

	[Fact]
	public void BackOrPlayCommitsTheCostumePicksAndPlayStartsTheRunWithTheWeapon()
	{
		using (GameRun game = ToLocker())
		{
			User.sInstance.SetItemCount("Head0", 1);
			// Back commits the pick, so head becomes 0.
			game.Do("tap head_item", Heads + "ui_weapons_item(Clone)", "wait 1", "tap back", "wait 1");
			Assert.Equal(0, User.sInstance.GetHeadId());
			Assert.Contains("screens: GuiHome", game.Screen());

			// The slot without "(Clone)" is the None slot, and picking it clears the head to -1.
			game.Do("tap btn_locker", "wait 2", "tap head_item", Heads + "ui_weapons_item", "wait 1", "tap back", "wait 1");
			Assert.Equal(-1, User.sInstance.GetHeadId());
		}
		using (GameRun game = new GameRun().ToHome())
		{
			User.sInstance.SetItemCount("Weapon1", 1);
			User.sInstance.SetItemCount("Head0", 1);
			game.Do("tap btn_locker", "wait 2", Weapons + "ui_weapons_item(Clone)", "wait 1", "tap head_item", Heads + "ui_weapons_item(Clone)",
				Heads + "ui_weapons_item(Clone)#2", "wait 1", "tap play", "wait 2");
			Assert.Equal(1, User.sInstance.GetWeaponId());
			Assert.Equal(0, User.sInstance.GetHeadId());
			Assert.Equal("InGame", Application.loadedLevelName);
		}
	}
}
