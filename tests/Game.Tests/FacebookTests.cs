using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Facebook;
using Parse;
using Xunit;

public class FacebookTests
{
	/// <summary>
	/// Bob 1200, Dan 800 and Cat 50 fix the best-first friend order. Ann's id 1001 is the sender on
	/// the gift addressed to Bob.
	/// </summary>
	const string Account = @"{""id"": ""1001"", ""name"": ""Ann Lee"", ""token"": ""tok-ann"", ""score"": 300,
		""friends"": [{""id"": ""1002"", ""name"": ""Bob Ray"", ""score"": 1200}, {""id"": ""1003"", ""name"": ""Cat Poe"", ""score"": 50},
			{""id"": ""1004"", ""name"": ""Dan Oak"", ""score"": 800}]}";

	static string Write(string folder, string name, string text)
	{
		string path = Path.Combine(folder, name);
		File.WriteAllText(path, text);
		return path;
	}

	/// <summary>The default catalogue with Ann's user and the gifts sent to her, to Bob and by a stranger.</summary>
	static string ParseData(string folder)
	{
		JsonObject data = GameRun.Catalogue();
		JsonObject classes = data["classes"].AsObject();
		// Bones credits 5 bones. Roach credits an unlock of Character1.
		classes["Gift"].AsArray().Add(JsonNode.Parse(@"{""objectId"": ""giftBones"", ""name"": ""Bones"", ""Title"": ""Bones"", ""IDList"": [""bones""], ""amountList"": [5], ""order"": 4}"));
		classes["Gift"].AsArray().Add(JsonNode.Parse(@"{""objectId"": ""giftRoach"", ""name"": ""Roach"", ""Title"": ""Roach"", ""IDList"": [""Unlock_Character1""], ""amountList"": [1], ""order"": 5}"));
		// The username matches the device id the tests write, so launch finds this row and loads
		// its 9000 coins, 25 bones, 350 grenades and 4200 best instead of signing up.
		classes["_User"] = JsonNode.Parse(@"[
			{""objectId"": ""annUser"", ""username"": ""device-ann"", ""password"": ""device-ann"", ""inGifts"": 5, ""coins"": 9000, ""bones"": 25, ""highScore"": 4200, ""itemCount_Grenade"": 350},
			{""objectId"": ""bobUser"", ""username"": ""device-bob"", ""password"": ""device-bob"", ""inGifts"": 1}]");
		// Four gifts come from friends in Account. Sender 9999 is no friend, and ugToBob is
		// addressed to another user, so neither may be listed or consumed.
		classes["UserGift"] = JsonNode.Parse(@"[
			{""objectId"": ""ugBobAmmo"", ""toUser"": {""__type"": ""Pointer"", ""className"": ""_User"", ""objectId"": ""annUser""}, ""fromFBId"": ""1002"", ""gift"": {""__type"": ""Pointer"", ""className"": ""Gift"", ""objectId"": ""giftAmmo""}},
			{""objectId"": ""ugDanCoins"", ""toUser"": {""__type"": ""Pointer"", ""className"": ""_User"", ""objectId"": ""annUser""}, ""fromFBId"": ""1004"", ""gift"": {""__type"": ""Pointer"", ""className"": ""Gift"", ""objectId"": ""giftCoins""}},
			{""objectId"": ""ugCatBones"", ""toUser"": {""__type"": ""Pointer"", ""className"": ""_User"", ""objectId"": ""annUser""}, ""fromFBId"": ""1003"", ""gift"": {""__type"": ""Pointer"", ""className"": ""Gift"", ""objectId"": ""giftBones""}},
			{""objectId"": ""ugDanRoach"", ""toUser"": {""__type"": ""Pointer"", ""className"": ""_User"", ""objectId"": ""annUser""}, ""fromFBId"": ""1004"", ""gift"": {""__type"": ""Pointer"", ""className"": ""Gift"", ""objectId"": ""giftRoach""}},
			{""objectId"": ""ugStranger"", ""toUser"": {""__type"": ""Pointer"", ""className"": ""_User"", ""objectId"": ""annUser""}, ""fromFBId"": ""9999"", ""gift"": {""__type"": ""Pointer"", ""className"": ""Gift"", ""objectId"": ""giftCoins""}},
			{""objectId"": ""ugToBob"", ""toUser"": {""__type"": ""Pointer"", ""className"": ""_User"", ""objectId"": ""bobUser""}, ""fromFBId"": ""1001"", ""gift"": {""__type"": ""Pointer"", ""className"": ""Gift"", ""objectId"": ""giftMedpack""}}]");
		return Write(folder, "parse-data.json", data.ToJsonString());
	}

	/// <summary>Ann's device: her Parse user, logged in to Facebook from the title's upsell.</summary>
	static GameRun AnnLoggedIn()
	{
		// Each device gets a fresh temp folder, so saved prefs and store files never leak between
		// tests.
		string data = Directory.CreateTempSubdirectory("game-test").FullName;
		Write(data, "device_id.txt", "device-ann");
		GameRun game = new GameRun(data, Write(data, "fb.json", Account), ParseData(data));
		// "wait 8" lets the title's Facebook offer appear, and btn_yes logs in with the account in
		// fb.json.
		game.Do("wait 8", "tap btn_yes", "wait 2");
		Assert.True(FB.IsLoggedIn);
		return game;
	}

	[Fact]
	public void LaunchSignsUpTheDeviceAndSyncsItsUserObject()
	{
		using (GameRun game = new GameRun().ToHome())
		{
			Assert.NotNull(ParseUser.CurrentUser);
			JsonObject user = ParseStore.Rows("_User").Single().AsObject();
			Assert.Equal(UnityEngine.SystemInfo.deviceUniqueIdentifier, (string)user["username"]);
			Assert.Equal(2000, (long)user["coins"]);
		}
	}

	[Fact]
	public void RestoreOnAnotherDeviceKeepsTheLargerValueOfEach()
	{
		string data = Directory.CreateTempSubdirectory("game-test").FullName;
		Write(data, "device_id.txt", "device-ann");
		using (GameRun game = new GameRun(data, null, ParseData(data)).ToHome())
		{
			Assert.Equal(9000, User.sInstance.GetGems());
			Assert.Equal(25, User.sInstance.GetCash());
			Assert.Equal(350, User.sInstance.GetItemCount("Grenade"));
			User.sInstance.SetGems(20000);
			User.sInstance.ParseSync();
		}
		// The store file is rewritten with 9000 coins. 20000 survives only because the device's
		// larger value wins and is written back.
		using (GameRun again = new GameRun(data, null, ParseData(data)).ToHome(false))
		{
			Assert.Equal(20000, User.sInstance.GetGems());
			Assert.Equal(20000, (long)ParseStore.Find("_User", "annUser")["coins"]);
		}
	}

	[Fact]
	public void LoginFromTheTitleConnectsAndSharesTheNews()
	{
		using (GameRun game = AnnLoggedIn())
		{
			Assert.Contains("title = \"Connected\"", game.Screen());
			Assert.True(ParseFacebookUtils.IsLinked(ParseUser.CurrentUser));
			game.Do("tap btn_yes", "wait 1");
			Assert.Contains(game.Log, line => line.StartsWith("FB.Feed"));
		}
	}

	[Fact]
	public void LoginWithoutAnAccountShowsTheLoginError()
	{
		using (GameRun game = new GameRun())
		{
			// No Facebook account file is given, so the login fails.
			game.Do("wait 8", "tap btn_yes", "wait 2");
			Assert.False(FB.IsLoggedIn);
			Assert.Contains("title = \"Login Error\"", game.Screen());
		}
	}

	[Fact]
	public void FriendsScoresAreListedBestFirstAndInviteAsksFacebook()
	{
		using (GameRun game = AnnLoggedIn())
		{
			string rows = game.Do("tap btn_no", "wait 3", "tap btn_stats", "wait 2", "tap facebook", "wait 2", "screen");
			string[] names = rows.Split('\n').Where(line => line.Contains("fb_friend_slot") && line.Contains("/name = ")).ToArray();
			// Three friends plus Ann herself.
			Assert.Equal(4, names.Length);
			// Ann's own best (4200, posted at login) sorts among her friends'.
			Assert.Contains("Ann", names[0]);
			Assert.Contains("Bob", names[1]);
			Assert.Contains("Dan", names[2]);
			Assert.Contains("Cat", names[3]);

			game.Do("tap invite", "wait 1");
			Assert.Contains(game.Log, line => line.StartsWith("FB.AppRequest"));
		}
	}

	[Fact]
	public void GiftsFromFriendsAreCreditedAndDeletedAndAStrangersAreLeftOut()
	{
		using (GameRun game = AnnLoggedIn())
		{
			string gifts = game.Do("tap btn_no", "wait 3", "tap btn_stats", "wait 2", "tap facebook", "wait 2", "tap gifts", "wait 3", "screen");
			// Only the four friend gifts addressed to Ann are listed.
			Assert.Equal(4, gifts.Split('\n').Count(line => line.Contains("gift_recieve_slot") && line.Contains("/accept")));
			// The list scrolls as far down as its four rows of 1.2 reach.
			Assert.Equal(4.8f, ((ui_gift_recieve)UnityEngine.Object.FindObjectOfType(typeof(ui_gift_recieve))).scroll.top, 3);
			game.Do("tap acceptAll", "wait 1");
			// Credited by id: Ammo to grenades, coins, a character unlock, anything else to bones.
			Assert.Equal(9500, User.sInstance.GetGems());
			Assert.Equal(450, User.sInstance.GetItemCount("Grenade"));
			Assert.Equal(30, User.sInstance.GetCash());
			Assert.Equal(1, User.sInstance.GetItemCount("Character1"));
			Assert.Null(ParseStore.Find("UserGift", "ugBobAmmo"));
			Assert.Null(ParseStore.Find("UserGift", "ugDanCoins"));
			// The stranger's gift is not credited, or coins would pass 9500.
			Assert.NotNull(ParseStore.Find("UserGift", "ugStranger"));
			Assert.NotNull(ParseStore.Find("UserGift", "ugToBob"));
		}
	}

	[Fact]
	public void AGiftIsSentToAFriendThroughTheCloudFunction()
	{
		using (GameRun game = AnnLoggedIn())
		{
			game.Do("tap btn_no", "wait 3", "tap btn_stats", "wait 2", "tap facebook", "wait 2");
			// The third row in best-first order is Dan's, id 1004.
			game.Do("tap GuiFBFriends(Clone)/scroll/fb_friend_slot(Clone)#3/gift", "wait 2");
			Assert.Contains("title = \"Send a gift to Dan Oak\"", game.Screen());
			game.Do("tap gift_send_slot(Clone)", "wait 1");
			Assert.Contains(game.Log, line => line.StartsWith("ParseCloud.sendGift") && line.Contains("1004"));
			Assert.Contains("\"Sent ok\"", game.Screen());
		}
	}

	[Fact]
	public void LogoutFromTheHomePopupUnlinksTheParseUser()
	{
		using (GameRun game = AnnLoggedIn())
		{
			// When logged in, the home Facebook button offers logout.
			game.Do("tap btn_no", "wait 3", "tap btn_facebook", "wait 1");
			Assert.Contains("\"Facebook Logout\"", game.Screen());
			game.Do("tap btn_yes", "wait 2");
			Assert.False(FB.IsLoggedIn);
			Assert.False(ParseFacebookUtils.IsLinked(ParseUser.CurrentUser));
		}
	}
}
