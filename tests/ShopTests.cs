/*
 * Checks the shop: buying, equipping and restoring items, the coin and no-ads store, rewarded and
 * interstitial ads, and the sign-in shown on the profile. Prices and balances are read both from
 * the tk2d texts through Play.Text and from the UI texts through UIText. Purchases are read from
 * PlayerPrefs and PlayerPrefsX arrays. BackFromAMatch captures standard error while the menu
 * reloads after a finished match, which is where the interstitial is logged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : IDisposable
{
	readonly Play play = new Play();

	public void Dispose()
	{
		play.Dispose();
		// The sign-in variable is process-wide, so it is cleared after each test to keep later
		// ones signed out.
		Environment.SetEnvironmentVariable("PUCK_FACEBOOK", null);
	}

	static string UIText(string path)
	{
		return Play.Find(path).GetComponent<Text>().text;
	}

	/// <summary>
	/// Opens the shop from the main menu, picks a screen and an item, then confirms.
	/// </summary>
	static void Buy(string screen, string item)
	{
		Driver.Click("shopButton");
		Driver.Click(screen);
		Driver.Click(item);
		Driver.Click("yesButton");
	}

	/// <summary>
	/// What the services wrote to standard error while the menu came back from a finished match.
	/// </summary>
	static string BackFromAMatch()
	{
		return Play.Logged(() =>
		{
			VariableKeeper.Instance.isMatchFinished = true;
			Driver.LoadScene("MainScene");
			Driver.Step();
		});
	}

	[Fact]
	public void BoughtIconIsEquippedPaidForAndKeptOnTheNextStart()
	{
		play.Start();
		// 200 plus this 100, less the 250 price, leaves the asserted 50, so the second click, made
		// with the shop open, adds nothing.
		Driver.Click("addCoinButton");
		Driver.Click("shopButton");
		Assert.True(MenuController.Instance.uiOpened);
		Driver.Click("addCoinButton");
		Driver.Click("iconsButton");
		Driver.Click("icon0");
		Assert.Equal("Are You Sure to Buy This Item For\n 250Coins ?", UIText("infoText"));
		Driver.Click("yesButton");
		Assert.Equal("50", Play.Text("coinText"));
		Assert.Equal("50", UIText("shopCoinText"));
		// A bought icon shows its equipped badge instead of its price and becomes the current
		// icon.
		Assert.NotNull(Play.Find("icon0/equipped"));
		Assert.Null(Play.Find("icon0/price"));
		Assert.Equal(0, VariableKeeper.Instance.currentIconId);
		// Two back clicks leave the icons screen and then the shop.
		Driver.Click("shopBackButton");
		Driver.Click("shopBackButton");
		Assert.Null(Play.Find("ShopScene"));
		Assert.False(MenuController.Instance.uiOpened);

		play.Start();
		Assert.Equal(0, VariableKeeper.Instance.currentIconId);
		Driver.Click("shopButton");
		Driver.Click("iconsButton");
		Assert.NotNull(Play.Find("icon0/equipped"));
	}

	[Fact]
	public void PriceWithADotIsReadAsThousands()
	{
		play.Start();
		PlayerPrefs.SetInt("Coin", 1600);
		// 1600 less the 1500 read from the dotted price leaves 100; the purchase is stored as
		// special 1.
		Buy("specialsButton", "Ice");
		Assert.Equal("100", Play.Text("coinText"));
		Assert.Equal("Ice", VariableKeeper.Instance.currentSpecialName);
		Assert.Equal(new[] { 1 }, PlayerPrefsX.GetIntArray("PurchasedSpecialsList"));
	}

	[Fact]
	public void TooFewCoinsWarnsAndYesOpensTheCoinScreen()
	{
		play.Start();
		Driver.Click("shopButton");
		Driver.Click("iconsButton");
		// icon1 costs more than 200, so yes closes the popup and opens the coin screen without
		// charging anything.
		Driver.Click("icon1");
		Assert.Equal("You Don't Have Enough Coin!!!\nBuy Some???", UIText("infoText"));
		Driver.Click("yesButton");
		Assert.Equal("Buy Coins", UIText("titleText"));
		Assert.Null(Play.Find("infoPopUp"));
		Assert.Equal(200, PlayerPrefs.GetInt("Coin"));
		Assert.Empty(PlayerPrefsX.GetIntArray("PurchasedIconList"));
	}

	[Fact]
	public void PurchasedListsAreRestoredAndEquippingSwapsTheBadges()
	{
		play.Start();
		// Owned specials are saved as an int array, and the current id picks the name, 3 being
		// "Smoke".
		PlayerPrefsX.SetIntArray("PurchasedSpecialsList", new[] { 0, 3 });
		PlayerPrefs.SetInt("CurrentSpecialId", 3);
		play.Start();
		Assert.Equal("Smoke", VariableKeeper.Instance.currentSpecialName);
		Driver.Click("shopButton");
		Driver.Click("specialsButton");
		// An owned item that is not equipped shows equip, the equipped one shows equipped, and an
		// unowned one shows its price.
		Assert.NotNull(Play.Find("Fire/equip"));
		Assert.NotNull(Play.Find("Smoke/equipped"));
		Assert.NotNull(Play.Find("Ice/price"));

		// Clicking an owned item equips it without a charge and swaps the two badges.
		Driver.Click("Fire");
		Assert.NotNull(Play.Find("Fire/equipped"));
		Assert.NotNull(Play.Find("Smoke/equip"));
		Assert.Equal("Fire", VariableKeeper.Instance.currentSpecialName);
		Assert.Equal(0, PlayerPrefs.GetInt("CurrentSpecialId"));
	}

	[Fact]
	public void StoreGrantsPacksAndNoAdsOnlyWhenPaid()
	{
		play.Start();
		// Before PayForTests, neither the coin pack nor remove-ads changes anything; after it, the
		// pack adds 1000 and NoAds becomes "Closed". "Open" is the default read when the key is
		// missing.
		Buy("coinsButton", "coins1000");
		Driver.Click("shopBackButton");
		Driver.Click("removeAdsButton");
		Assert.Equal("200", Play.Text("coinText"));
		Assert.Equal("Open", PlayerPrefs.GetString("NoAds", "Open"));

		Store.PayForTests();
		Driver.Click("removeAdsButton");
		Driver.Click("coinsButton");
		Driver.Click("coins1000");
		Driver.Click("yesButton");
		Assert.Equal("1200", Play.Text("coinText"));
		Assert.Equal("1200", UIText("shopCoinText"));
		Assert.Equal("Closed", PlayerPrefs.GetString("NoAds"));
	}

	[Fact]
	public void WatchedRewardedAdGivesSeventyFiveCoins()
	{
		play.Start();
		Assert.NotNull(Play.Find("freeCoinButton"));
		// Watching adds 75 to the 200, and the button is removed.
		Driver.Click("freeCoinButton");
		Assert.Equal("275", Play.Text("coinText"));
		Assert.Equal(275, PlayerPrefs.GetInt("Coin"));
		Assert.Null(Play.Find("freeCoinButton"));
	}

	[Fact]
	public void InterstitialWaitsForTheStartAndTheLastAdAndNeverWithNoAds()
	{
		play.Start();
		// No ad shows right after start, and one shows after 121 s. 80 s later none shows, as the
		// last ad is too recent. At 92 s after it, NoAds "Closed" still blocks it, and "Open" lets
		// it through.
		Assert.DoesNotContain("interstitial", BackFromAMatch());
		Driver.Run(121f);
		Assert.Contains("Heyzap interstitial shown", BackFromAMatch());
		Driver.Run(80f);
		Assert.DoesNotContain("interstitial", BackFromAMatch());
		Driver.Run(12f);
		PlayerPrefs.SetString("NoAds", "Closed");
		Assert.DoesNotContain("interstitial", BackFromAMatch());
		PlayerPrefs.SetString("NoAds", "Open");
		Assert.Contains("Heyzap interstitial shown", BackFromAMatch());
	}

	[Fact]
	public void FacebookSignInShowsTheAccountsNameAndACancelKeepsTheGuest()
	{
		play.Start();
		string guest = Play.Text("profileText");
		// Without the environment variable, the sign-in is cancelled: the guest name is kept and
		// FacebookLogedIn stays 0.
		Driver.Click("facebookLoginButton");
		Assert.Equal(guest, Play.Text("profileText"));
		Assert.Equal(0, PlayerPrefs.GetInt("FacebookLogedIn"));

		// The value holds the id before the colon and the name after; the long name is cut to
		// nineteen characters and a dot, as typed names are.
		Environment.SetEnvironmentVariable("PUCK_FACEBOOK", "1234:Ada Augusta King Lovelace");
		Driver.Click("facebookLoginButton");
		Assert.Equal("Ada Augusta King Lo.", Play.Text("profileText"));
		Assert.Equal("Ada Augusta King Lo.", Play.Text("profileText2"));
		Assert.Equal("1234", FacebookRelated.Instance.myId);
		Assert.Equal(1, PlayerPrefs.GetInt("FacebookLogedIn"));
	}
}
