using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// A path without "#n" hits the first slot; "#n" picks the slot at position n in shop order,
	/// counting from 1, so #3 is Ammo and #10 is El Laser.
	/// </summary>
	const string Slot = "ui_store(Clone)/scroll/store_slot(Clone)";
	const string CoinSlot = "ui_store(Clone)/coin_scroll/store_coin_slot(Clone)";

	static GameRun ToShop()
	{
		GameRun game = new GameRun().ToHome();
		game.Do("tap btn_shop", "wait 2");
		return game;
	}

	[Fact]
	public void ItemsPageListsTheCatalogueInShopOrderAndScrollsAndExpands()
	{
		using (GameRun game = ToShop())
		{
			// Keeps each description from its opening quote so the list compares with the quotes
			// included.
			string[] items = game.Screen().Split('\n').Where(line => line.Contains("store_slot") && line.Contains("/description = ")).Select(line => line.Substring(line.IndexOf('"'))).ToArray();
			Assert.Equal(new[] { "\"Coin Doubler\"", "\"Mount\"", "\"Ammo\"", "\"Medpack\"", "\"Mount\"", "\"Old School\"", "\"Crossbow\"", "\"Sniper\"", "\"Shelby\"", "\"El Laser\"", "\"Noob Tube\"", "\"Mega Gun\"", "\"Cap\"", "\"Helmet\"", "\"Crown\"", "\"Vest\"", "\"Armor\"", "\"Cape\"", "\"Jeans\"", "\"Boots\"", "\"Kilt\"" }, items);
			string page = game.Screen();
			Assert.Contains(Slot + "#3/inventory_count = \"200\"", page);
			Assert.Contains(Slot + "#3/buttons/price_coins = \"500\"", page);
			Assert.Contains(Slot + "#14/locked = \"Locked\"", page);

			game.Do("tap " + Slot + "#2/btn_expand", "wait 1");
			Assert.Contains(Slot + "#2/btn_collapse", game.Screen());
			game.Do("tap " + Slot + "#2/btn_collapse", "wait 1");
			Assert.Contains(Slot + "#2/btn_expand", game.Screen());

			Transform scroll = GameObject.Find("scroll").transform;
			float top = scroll.localPosition.y;
			game.Do("swipe up", "wait 1");
			Assert.True(scroll.localPosition.y > top);
		}
	}

	[Fact]
	public void BuyingTakesThePriceAndRaisesTheCountOrTheUpgrade()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			// 5500 coins less the 500 Ammo price leaves 5000, and the purchase lifts grenades from
			// 200 to 300.
			User.sInstance.SetGems(5500);
			User.sInstance.SetCash(10);
			game.Do("tap btn_shop", "wait 2", "tap " + Slot + "#3/buttons/btn_buy_coins", "wait 2");
			Assert.Equal(5000, User.sInstance.GetGems());
			Assert.Equal(300, User.sInstance.GetItemCount("Grenade"));
			Assert.Contains("ui_store(Clone)/coin_count = \"5000\"", game.Screen());

			// The mount upgrade is priced by its level: 1000 for the first, 2500 for the next.
			game.Do("tap " + Slot + "#5/buttons/btn_buy_coins", "wait 2");
			Assert.Equal(1, User.sInstance.GetItemUpgrade("Donkey"));
			Assert.Equal(4000, User.sInstance.GetGems());
			game.Do("tap " + Slot + "#5/buttons/btn_buy_coins", "wait 2");
			Assert.Equal(2, User.sInstance.GetItemUpgrade("Donkey"));
			Assert.Equal(1500, User.sInstance.GetGems());

			// A costume is owned once bought.
			game.Do("tap " + Slot + "#13/buttons/btn_buy_cash", "wait 2");
			Assert.Equal(1, User.sInstance.GetItemCount("Head0"));
			// The Cap costs all 10 bones, leaving the cash and the bone count at 0.
			Assert.Equal(0, User.sInstance.GetCash());
			Assert.Contains("ui_store(Clone)/bone_count = \"0\"", game.Screen());
		}
	}

	[Fact]
	public void AWeaponIsBoughtOnceAndNotBeforeTheWeaponsItNeedsAreUpgraded()
	{
		using (GameRun game = ToShop())
		{
			// The Crossbow costs all of the 2000 starting coins.
			game.Do("tap " + Slot + "#7/buttons/btn_buy_coins", "wait 2");
			Assert.Equal(1, User.sInstance.GetItemCount("Weapon1"));
			Assert.Equal(0, User.sInstance.GetGems());
			string page = game.Screen();
			Assert.Contains(Slot + "#7/buttons/price_coins = \"Unlocked\"", page);
			Assert.DoesNotContain(Slot + "#7/buttons/btn_buy", page);

			// El Laser needs Crossbow and Sniper fully upgraded: no buy buttons until then.
			Assert.Contains(Slot + "#10/locked = \"Locked\"", page);
			Assert.DoesNotContain(Slot + "#10/buttons/btn_buy", page);

			game.Do("tap " + Slot + "#8/buttons/btn_buy_coins", "wait 2");
			Assert.Contains("alert: Not enough Coins", game.Screen());
			Assert.Equal(0, User.sInstance.GetItemCount("Weapon2"));
		}
	}

	[Fact]
	public void TooFewCoinsOrBonesOffersTheCoinStore()
	{
		using (GameRun game = ToShop())
		{
			// The first slot, Coin Doubler, costs more than the 2000 starting coins, so nothing is
			// bought and the alert leads to the coin store.
			game.Do("tap " + Slot + "/buttons/btn_buy_coins", "wait 2");
			Assert.Contains("alert: Not enough Coins", game.Screen());
			game.Do("alert Buy Bones", "wait 1");
			Assert.Contains(CoinSlot + "/description = \"Pile of Coins\"", game.Screen());
			Assert.Equal(0, User.sInstance.GetItemCount("CoinMultiplier"));
			Assert.Equal(2000, User.sInstance.GetGems());

			// Bones start at 0, so the Medpack cannot be bought for cash.
			game.Do("tap btn_items", "wait 1", "tap " + Slot + "#4/buttons/btn_buy_cash", "wait 2");
			Assert.Contains("alert: Not enough Bones", game.Screen());
			game.Do("alert No", "wait 1");
			Assert.Equal(0, User.sInstance.GetItemCount("Medpack"));
		}
	}

	[Fact]
	public void CoinStoreListsProductsWithTheirPrices()
	{
		using (GameRun game = ToShop())
		{
			// Ending with "screen" makes Do return the screen text.
			string page = game.Do("tap btn_coins", "wait 1", "screen");
			Assert.Contains(CoinSlot + "#3/description = \"Bag of Bones\"", page);
			Assert.Contains(CoinSlot + "#3/price = \"$0. 99\"", page);
		}
	}

	[Fact]
	public void APaymentGrantsWhatTheProductsPayloadNames()
	{
		using (GameRun game = ToShop())
		{
			game.Do("tap btn_coins", "wait 1");
			// Set again before each purchase, so both payments succeed.
			GoogleIAB.TestPayNext(true);
			game.Do("tap " + CoinSlot + "/btn_buy", "wait 1");
			// The first coin product adds 5000 to the 2000 at start.
			Assert.Equal(7000, User.sInstance.GetGems());

			// A bundle grants each of its ids: Ammo to grenades, medpack, coins.
			GoogleIAB.TestPayNext(true);
			game.Do("tap " + CoinSlot + "#10/btn_buy", "wait 1");
			// Grenades go 200 + 500, medpacks 0 + 3 and coins 7000 + 5000.
			Assert.Equal(700, User.sInstance.GetItemCount("Grenade"));
			Assert.Equal(3, User.sInstance.GetItemCount("Medpack"));
			Assert.Equal(12000, User.sInstance.GetGems());
			Assert.Contains(game.Log, line => line.Contains("ParseCloud."));
		}
	}

	[Fact]
	public void HelpShowsItsPageAndExitReturnsHome()
	{
		using (GameRun game = ToShop())
		{
			game.Do("tap btn_help", "wait 1");
			Assert.True(GameObject.Find("help_page") != null);
			game.Do("tap btn_exit", "wait 1");
			// Carriage returns are dropped so the check holds with either line ending, and the
			// screens line must list only home and options.
			Assert.StartsWith("screens: GuiHome, GuiOptions\n", game.Screen().Replace("\r", ""));
		}
	}
}

public class ShopFromARunTests
{
	[Fact]
	public void ExitReturnsToThePauseOrResultsScreenThatOpenedTheShop()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			game.Do("tap btn_play", "wait 7.5", "tap pause", "wait 1", "tap shop", "wait 2");
			Assert.Contains("GuiShop", game.Screen());
			game.Do("tap btn_exit", "wait 2");
			Assert.Contains("GuiPaused", game.Screen());
			Assert.DoesNotContain("GuiShop", game.Screen());

			// Left alone after resuming, the run crashes and ends in the results within 6 s with
			// no input.
			game.Do("tap exit", "wait 6");
			Assert.Contains("screens: GuiResults", game.Screen());
			game.Do("tap shop", "wait 2", "tap btn_exit", "wait 2");
			Assert.Contains("screens: GuiResults", game.Screen());
			Assert.DoesNotContain("GuiShop", game.Screen());
		}
	}
}
