using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using Parse;
using Xunit;

public class ItemTests
{
	/// <summary>
	/// Only the fields the shop order compares are set.
	/// </summary>
	static Item Make(Item.Category category, int unlockLevel, string name, int amount)
	{
		Item item = new Item();
		item.category = category;
		item.unlockLevel = unlockLevel;
		item.name = name;
		item.amount = amount;
		return item;
	}

	[Fact]
	public void ShopOrderIsCategoryThenUnlockLevelThenNameThenAmount()
	{
		Item weapon = Make(Item.Category.kWeapon, 0, "Axe", 1);
		Item lateMedpack = Make(Item.Category.kSingleUse, 5, "Ammo", 1);
		Item bigAmmo = Make(Item.Category.kSingleUse, 0, "Ammo", 10);
		Item smallAmmo = Make(Item.Category.kSingleUse, 0, "Ammo", 2);
		Item medpack = Make(Item.Category.kSingleUse, 0, "Medpack", 1);
		Item character = Make(Item.Category.kCharacter, 9, "Zed", 1);
		List<Item> items = new List<Item> { weapon, lateMedpack, bigAmmo, smallAmmo, medpack, character };

		items.Sort();

		// Categories order characters, then single-use, then weapons. Within single-use, level 0
		// comes before 5, then Ammo before Medpack, then 2 before 10. lateMedpack is Ammo at level
		// 5, so level outranks name.
		Assert.Equal(new[] { character, smallAmmo, bigAmmo, medpack, lateMedpack, weapon }, items);
		// Null sorts before any item. An argument that is not an Item throws.
		Assert.Equal(1, weapon.CompareTo(null));
		Assert.Throws<System.ArgumentException>(() => weapon.CompareTo("Axe"));
	}

	[Fact]
	public void AnItemNeedingANewerAppIsDisabledAndTheLoginStillFollows()
	{
		string data = Directory.CreateTempSubdirectory("game-test").FullName;
		JsonObject parse = GameRun.Catalogue();
		// Versions compare by part: 2.5 is newer than 2.4.5 and is disabled too, while 2 is older.
		Dictionary<string, string> minimums = new Dictionary<string, string> { { "Character1", "3" }, { "Character2", "2.5" }, { "Character3", "2" } };
		foreach (JsonNode row in parse["classes"]["Item"].AsArray())
			if (minimums.ContainsKey((string)row["name"]))
				row["minAppVersion"] = minimums[(string)row["name"]];
		File.WriteAllText(Path.Combine(data, "parse-data.json"), parse.ToJsonString());

		// The app is 2.4.5.
		using (GameRun game = new GameRun(data, null, Path.Combine(data, "parse-data.json")).ToHome())
		{
			// Disabled items must not stop the login.
			Assert.NotNull(ParseUser.CurrentUser);
			Assert.False(ItemManager.sInstance.GetItem(Item.Category.kCharacter, "Character1").isEnabled);
			Assert.False(ItemManager.sInstance.GetItem(Item.Category.kCharacter, "Character2").isEnabled);
			Assert.True(ItemManager.sInstance.GetItem(Item.Category.kCharacter, "Character3").isEnabled);
		}
	}
}
