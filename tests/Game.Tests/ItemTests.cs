using System.Collections.Generic;
using Xunit;

public class ItemTests
{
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

		Assert.Equal(new[] { character, smallAmmo, bigAmmo, medpack, lateMedpack, weapon }, items);
		Assert.Equal(1, weapon.CompareTo(null));
		Assert.Throws<System.ArgumentException>(() => weapon.CompareTo("Axe"));
	}
}
