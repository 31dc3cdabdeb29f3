using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds each scene's objects as the engine would load them, with the
/// components, names, tags, children and references that the scripts look up.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Driver.RegisterScene("Splash", BuildSplash);
		Driver.RegisterScene("MainScene", BuildMainScene);
	}

	static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.SetActive(active);
		return go;
	}

	static tk2dSprite Sprite(string name, Transform parent, float x = 0f, float y = 0f, bool active = true)
	{
		GameObject go = Make(name, parent, x, y, active);
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<tk2dSprite>();
	}

	static tk2dTextMesh Label(string name, Transform parent, float x, float y, string text, bool active = true)
	{
		GameObject go = Make(name, parent, x, y, active);
		go.AddComponent<MeshRenderer>();
		tk2dTextMesh mesh = go.AddComponent<tk2dTextMesh>();
		mesh.text = text;
		return mesh;
	}

	static Text UIText(string name, Transform parent, string text)
	{
		Text label = Make(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// A touch button: its renderer shows the normal look, child 0's the pressed one.
	/// </summary>
	static GameObject Button(string name, Transform parent, float x, float y, float width = 1.4f, float height = 0.8f, string tag = "Button")
	{
		GameObject go = Sprite(name, parent, x, y).gameObject;
		go.tag = tag;
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		Sprite("pressed", go.transform).GetComponent<MeshRenderer>().enabled = false;
		return go;
	}

	static ParticleSystem Particle(string name, Transform parent)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<MeshRenderer>();
		ParticleSystem particle = go.AddComponent<ParticleSystem>();
		particle.enableEmission = false;
		return particle;
	}

	static void Camera()
	{
		GameObject cam = Make("Main Camera", null);
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>();
	}

	/// <summary>
	/// A SubMenu whose two backgrounds slide in, then its sprites and texts fade in.
	/// </summary>
	static SubMenu SlidingMenu(string name, Transform parent, string text)
	{
		GameObject go = Make(name, parent, 0f, 0f, false);
		SubMenu menu = go.AddComponent<SubMenu>();
		menu.leftBackground = Sprite("leftBackground", go.transform, -15f).transform;
		menu.rightBackground = Sprite("rightBackground", go.transform, 15f).transform;
		tk2dTextMesh label = Label("text", go.transform, 0f, 0f, text);
		label.gameObject.AddComponent<FadingMenuItem>();
		menu.spritesToMessWith = new tk2dSprite[0];
		menu.textMeshesToMessWith = new[] { label };
		menu.pics = new Transform[0];
		return menu;
	}

	static void BuildSplash()
	{
		Camera();
		GameObject splash = Make("Splash", null);
		splash.AddComponent<SkeletonAnimation>().animationLength = 2f;
		splash.AddComponent<AudioSource>();
		FirstScriptEver first = splash.AddComponent<FirstScriptEver>();
		first.loading = Label("loading", splash.transform, 0f, -3f, "Loading...", false).gameObject;
	}

	/// <summary>
	/// The menu's panels sit 19.4 apart on ortaAlan: the main panel, the arena panel, and the
	/// opponent search with the local match set-up.
	/// </summary>
	static void BuildMainScene()
	{
		Camera();
		GameObject root = Make("Menu", null);
		Transform r = root.transform;
		MenuController menu = root.AddComponent<MenuController>();
		root.AddComponent<MiniMap>();
		menu.background = Sprite("background", r);

		menu.coinText = Label("coinText", r, -6.6f, 4.6f, "0");
		Button("addCoinButton", r, -5.2f, 4.6f, 0.8f);
		menu.freeCoinButton = Button("freeCoinButton", r, -3.8f, 4.6f).transform;
		menu.backButtonCollider = Button("backButton", r, -8.6f, 4.6f, 0.8f).GetComponent<BoxCollider2D>();
		menu.profilePicArea = Make("profilePicArea", r, 7.6f, 4.6f).transform;
		FacebookRelated facebook = root.AddComponent<FacebookRelated>();
		facebook.profileText = Label("profileText", menu.profilePicArea, 0f, 0f, "");

		menu.quavitraLogo = Button("quavitraLogo", r, -8.4f, -4.6f).transform;
		menu.shopButton = Button("shopButton", r, 7f, -4.6f).transform;
		menu.optionsButton = Button("optionsButton", r, 8.6f, -4.6f, 1f, 0.8f, "Untagged").transform;
		menu.sesBars = Make("sesBars", r, 0f, -6.4f).transform;
		menu.soundBar = Button("soundBar", menu.sesBars, 4.45f, 0f, 1.7f, 0.4f, "Untagged").GetComponent<tk2dSprite>();
		menu.soundImlec = Button("soundImlec", menu.sesBars, 5.3f, 0f, 0.3f, 0.5f, "Untagged").transform;
		menu.musicBar = Button("musicBar", menu.sesBars, 6.9f, 0f, 1.7f, 0.4f, "Untagged").GetComponent<tk2dSprite>();
		menu.musicImlec = Button("musicImlec", menu.sesBars, 7.75f, 0f, 0.3f, 0.5f, "Untagged").transform;
		menu.soundImlec.localPosition += new Vector3(0f, 0f, -1f);
		menu.musicImlec.localPosition += new Vector3(0f, 0f, -1f);

		tk2dSprite warning = Sprite("warning", r, 0f, 0f, false);
		menu.warningText = Label("warningText", warning.transform, 0f, 0f, "");

		menu.ortaAlan = Make("ortaAlan", r).transform;
		GameObject first = Make("firstScene", menu.ortaAlan);
		menu.firtScene = first;
		GameObject textBox = Button("textBox", first.transform, 0f, 1.5f, 5f, 1f, "Untagged");
		menu.guestNameText = Label("guestNameText", textBox.transform, 0f, 0f, "");
		Button("playAsGuestButton", first.transform, 0f, -0.5f, 3f);
		Button("play", first.transform, 0f, -1.7f, 3f);
		Button("facebookLoginButton", first.transform, 0f, -2.9f, 3f);

		Transform arenas = Make("arenaPanel", menu.ortaAlan, 19.4f).transform;
		for (int i = 1; i <= 5; i++)
		{
			Button("arena" + i, arenas, -6f + 3f * (i - 1), 0.5f, 2.5f, 2f);
		}
		Button("startButtonAI", arenas, -2f, -2.5f, 3f);
		Button("startButtonPlayer", arenas, 2f, -2.5f, 3f);
		facebook.profileText2 = Label("profileText2", arenas, 0f, 3.4f, "");

		Transform match = Make("matchPanel", menu.ortaAlan, 38.8f).transform;
		menu.playa1Name = Label("playa1Name", match, -4f, 3.8f, "");
		menu.playa2Name = Label("playa2Name", match, 4f, 3.8f, "");
		Button("playButton", match, 0f, -3.8f, 3f);
		menu.colorLists = new Transform[0];
		menu.colorImlecs = new Transform[0];

		SubMenu loading = SlidingMenu("loading", r, "Loading...");
		menu.loadingText = loading.gameObject;

		GameObject picList = Make("oppenentPicList", menu.ortaAlan);
		menu.oppenentPicList = picList.transform;
		BuildOpponentFinder(r, match, picList.transform, loading.gameObject);

		BuildShop(menu, r);
	}

	static void BuildOpponentFinder(Transform root, Transform match, Transform picList, GameObject loading)
	{
		GameObject go = Make("OppenentFinder", root);
		OppenentFinder finder = go.AddComponent<OppenentFinder>();
		finder.pics = go.AddComponent<Pics>();
		finder.oppenentPicList = picList;
		finder.loading = loading;
		Transform scene = Make("opponentFinderScene", match).transform;
		finder.opponentFinderScene = scene;

		finder.cups = Make("cups", scene, 0f, 2.4f).transform;
		for (int i = 1; i <= 6; i++)
		{
			Sprite("cup" + i, finder.cups, 0f, 0f, false);
		}
		string[] colors = { "Red", "Blue", "Green", "Yellow", "Purple" };
		finder.player1Colors = Make("player1Colors", scene, -3.5f, -2f).transform;
		finder.player2Colors = Make("player2Colors", scene, 3.5f, -2f).transform;
		foreach (string color in colors)
		{
			Sprite(color, finder.player1Colors, 0f, 0f, false);
			Sprite(color, finder.player2Colors, 0f, 0f, false);
		}
		finder.player1BackRenderer = Sprite("player1Back", scene, -3.5f, -2f).GetComponent<Renderer>();
		finder.player2BackRenderer = Sprite("player2Back", scene, 3.5f, -2f).GetComponent<Renderer>();
		finder.userColorNameText = Label("userColorNameText", scene, -3.5f, -2.8f, "", false);
		finder.opponentColorNameText = Label("opponentColorNameText", scene, 3.5f, -2.8f, "", false);

		finder.defaultPic = Sprite("defaultPic", scene, 3.5f, -0.55f).gameObject;
		finder.oppenentNameText = Label("oppenentNameText", scene, 3.5f, 1f, "", false);
		finder.prizeArea = Make("prizeArea", scene, 0f, 1f, false);
		finder.prizeText = Label("prizeText", finder.prizeArea.transform, 0f, 0f, "0");
		finder.userBetArea = Make("userBetArea", scene, -3.5f, -3.5f, false);
		finder.userCoinText = Label("userCoinText", finder.userBetArea.transform, 0f, 0f, "0");
		finder.opponentBetArea = Make("opponentBetArea", scene, 3.5f, -3.5f, false);
		finder.opponentCoinText = Label("opponentCoinText", finder.opponentBetArea.transform, 0f, 0f, "0");
		finder.userWinner = Label("userWinner", scene, -3.5f, 2f, "Winner", false).gameObject;
		finder.opponentWinner = Label("opponentWinner", scene, 3.5f, 2f, "Winner", false).gameObject;

		finder.replayArea = Make("replayArea", scene, 0f, -1f, false);
		Transform replay = finder.replayArea.transform;
		GameObject emote = Sprite("emote", replay, 3.5f, 1f, false).gameObject;
		finder.emoteText = Label("emoteText", emote.transform, 0f, 0f, "");
		finder.replayText = Label("replayText", replay, 0f, 0.8f, "", false);
		Button("replayButton", replay, -1.2f, 0f, 2f);
		Button("finishBackButton", replay, 1.2f, 0f, 2f);

		finder.coinParticle = Particle("coinParticle", scene);
		finder.coinParticle2 = Particle("coinParticle2", scene);
		finder.userWinParticle = Particle("userWinParticle", scene);
		finder.opponentWinParticle = Particle("opponentWinParticle", scene);
	}

	/// <summary>
	/// A shop item: "price" (with its "Text"), "equip" and "equipped", and its own "Text" label.
	/// </summary>
	static Transform ShopItem(string name, Transform parent, string label, string price)
	{
		GameObject item = Make(name, parent);
		item.AddComponent<UnityEngine.UI.Button>();
		UIText("Text", Make("price", item.transform).transform, price);
		Make("equip", item.transform, 0f, 0f, false);
		Make("equipped", item.transform, 0f, 0f, false);
		UIText("Text", item.transform, label);
		return item.transform;
	}

	static void BuildShop(MenuController menu, Transform root)
	{
		menu.uiCamera = Make("UICamera", root, 0f, 0f, false);
		GameObject go = Make("ShopScene", root, 0f, 0f, false);
		menu.shopScene = go;
		ShopScreen shop = go.AddComponent<ShopScreen>();
		Transform t = go.transform;
		shop.titleText = UIText("titleText", t, "Shop");
		shop.coinText = UIText("shopCoinText", t, "0");
		shop.mainScene = Make("mainScene", t);
		shop.iconsScene = Make("iconsScene", t, 0f, 0f, false);
		shop.specialsScene = Make("specialsScene", t, 0f, 0f, false);
		shop.coinScene = Make("coinScene", t, 0f, 0f, false);
		shop.iconList = Make("iconList", shop.iconsScene.transform);
		menu.specialsScene = shop.specialsScene;
		shop.infoPopUp = Make("infoPopUp", t, 0f, 0f, false);
		shop.infoText = UIText("infoText", shop.infoPopUp.transform, "");

		List<(string, UnityEngine.Events.UnityAction)> buttons = new List<(string, UnityEngine.Events.UnityAction)>
		{
			("iconsButton", shop.getIconsScene), ("specialsButton", shop.getSpecialsScene), ("coinsButton", shop.getCoinScene),
			("removeAdsButton", shop.onRemoveAdClicked), ("shopBackButton", shop.onBackButtonClicked),
			("yesButton", shop.onYesButtonClicked), ("noButton", shop.removePopUp)
		};
		foreach ((string name, UnityEngine.Events.UnityAction action) in buttons)
		{
			Transform parent = name == "yesButton" || name == "noButton" ? shop.infoPopUp.transform : name == "shopBackButton" ? t : shop.mainScene.transform;
			Make(name, parent).AddComponent<UnityEngine.UI.Button>().onClick.AddListener(action);
		}
		for (int i = 0; i < 15; i++)
		{
			Transform icon = ShopItem("icon" + i, shop.iconList.transform, "Icon " + i, (250 * (i + 1)).ToString());
			icon.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => shop.onIconClicked(icon));
		}
		string[] specials = { "Fire", "Ice", "Stars", "Smoke", "Rainbow" };
		for (int i = 0; i < specials.Length; i++)
		{
			Transform special = ShopItem(specials[i], shop.specialsScene.transform, specials[i], "1.000");
			special.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => shop.onSpecialClicked(special));
		}
		int[] packs = { 250, 1000, 2500, 10000, 50000 };
		foreach (int pack in packs)
		{
			Transform coin = ShopItem("coins" + pack, shop.coinScene.transform, pack + " Coins", "0");
			coin.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => shop.onCoinClicked(coin));
		}
	}
}
