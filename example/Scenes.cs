/*
 * Builds each scene by hand: Register maps four scene names to builder methods, and each builder
 * creates GameObjects through Make, Sprite, Label, UIText, Button and Particle, then sets the
 * scripts' fields to the objects it made. Child order matters where scripts use GetChild: a
 * Button's pressed look is child 0, a grid's light is child 0, and pucks keep their sibling order
 * under Team0 and Team1. The two game scenes share BuildGameScene, which picks the online or
 * computer versions of the scripts by type and sets their fields through dynamic. BuildMainScene
 * passes its root and panels on to BuildOpponentFinder and BuildShop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds each scene's objects as the engine would load them, with the
/// components, names, tags, children and references that the scripts look up.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// GameSceneWithAI gets the computer scripts and GameScene the networked ones, both from one
	/// builder.
	/// </summary>
	public static void Register()
	{
		Driver.RegisterScene("Splash", BuildSplash);
		Driver.RegisterScene("MainScene", BuildMainScene);
		Driver.RegisterScene("GameSceneWithAI", () => BuildGameScene(false));
		Driver.RegisterScene("GameScene", () => BuildGameScene(true));
	}

	// The team colours, as MainScene's colour lists name them; Team0Color and Team1Color index them.
	static readonly string[] ColorNames = { "Red", "Blue", "Green", "Yellow", "Purple" };

	/// <summary>
	/// worldPositionStays false makes x and y local to the parent; a null parent makes a root
	/// object.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Each sprite carries its own MeshRenderer, which callers later fetch as its Renderer.
	/// </summary>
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
		// The pressed child must stay the first child: the match screen's mini menu reads a
		// button's hover renderer as GetChild(0).
		GameObject go = Sprite(name, parent, x, y).gameObject;
		go.tag = tag;
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		Sprite("pressed", go.transform).GetComponent<MeshRenderer>().enabled = false;
		return go;
	}

	/// <summary>
	/// Emission starts off, so the particle shows nothing until a script turns it on.
	/// </summary>
	static ParticleSystem Particle(string name, Transform parent)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<MeshRenderer>();
		ParticleSystem particle = go.AddComponent<ParticleSystem>();
		particle.enableEmission = false;
		return particle;
	}

	/// <summary>
	/// At z -10 the camera is below every z used here; the lowest of those is -9, the match's
	/// loading screen.
	/// </summary>
	static void Camera()
	{
		GameObject cam = Make("Main Camera", null);
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>();
	}

	/// <summary>
	/// A SubMenu whose two backgrounds slide in, then its sprites and texts fade in. A menu that
	/// stays open (the pause menu, the tutorial) ends its texts with a hidden one, which never fades
	/// in, so the menu loads no scene once open.
	/// </summary>
	static SubMenu SlidingMenu(string name, Transform parent, string text, bool staysOpen = false)
	{
		// Starts inactive; the empty sprite and picture arrays give SubMenu none to work on rather
		// than null.
		GameObject go = Make(name, parent, 0f, 0f, false);
		SubMenu menu = go.AddComponent<SubMenu>();
		menu.leftBackground = Sprite("leftBackground", go.transform, -15f).transform;
		menu.rightBackground = Sprite("rightBackground", go.transform, 15f).transform;
		tk2dTextMesh label = Label("text", go.transform, 0f, 0f, text);
		label.gameObject.AddComponent<FadingMenuItem>();
		menu.spritesToMessWith = new tk2dSprite[0];
		menu.textMeshesToMessWith = staysOpen ? new[] { label, Label("hidden", go.transform, 0f, 0f, "", false) } : new[] { label };
		menu.pics = new Transform[0];
		return menu;
	}

	static void BuildSplash()
	{
		Camera();
		GameObject splash = Make("Splash", null);
		// The loading label starts hidden, and only FirstScriptEver holds a reference to it.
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
		// Everything but the camera hangs under the root Menu, so ShowObject paths look like
		// Menu/ortaAlan/firstScene/play.
		Camera();
		GameObject root = Make("Menu", null);
		Transform r = root.transform;
		MenuController menu = root.AddComponent<MenuController>();
		root.AddComponent<MiniMap>();
		menu.background = Sprite("background", r);

		menu.coinText = Label("coinText", r, -6.6f, 4.6f, "0");
		// Not stored in a field; only its name and Button tag mark it.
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
		// The volume bars sit under sesBars, 6.4 below the menu's origin; each handle (imlec) sits
		// 0.85 right of its bar's centre, e.g. 5.3 against 4.45.
		menu.soundBar = Button("soundBar", menu.sesBars, 4.45f, 0f, 1.7f, 0.4f, "Untagged").GetComponent<tk2dSprite>();
		menu.soundImlec = Button("soundImlec", menu.sesBars, 5.3f, 0f, 0.3f, 0.5f, "Untagged").transform;
		menu.musicBar = Button("musicBar", menu.sesBars, 6.9f, 0f, 1.7f, 0.4f, "Untagged").GetComponent<tk2dSprite>();
		menu.musicImlec = Button("musicImlec", menu.sesBars, 7.75f, 0f, 0.3f, 0.5f, "Untagged").transform;
		// The handles move one unit nearer the camera than their bars.
		menu.soundImlec.localPosition += new Vector3(0f, 0f, -1f);
		menu.musicImlec.localPosition += new Vector3(0f, 0f, -1f);

		tk2dSprite warning = Sprite("warning", r, 0f, 0f, false);
		// The label is active but stays hidden while its warning parent is inactive.
		menu.warningText = Label("warningText", warning.transform, 0f, 0f, "");

		// ortaAlan's panels sit at x 0 (firstScene), 19.4 (arenaPanel) and 38.8 (matchPanel and
		// opponentFinderScene).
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
			// Arena i sits at x -6 + 3(i - 1): arena1 at -6, arena3 at 0, arena5 at 6.
			Button("arena" + i, arenas, -6f + 3f * (i - 1), 0.5f, 2.5f, 2f);
		}
		Button("startButtonAI", arenas, -2f, -2.5f, 3f);
		Button("startButtonPlayer", arenas, 2f, -2.5f, 3f);
		facebook.profileText2 = Label("profileText2", arenas, 0f, 3.4f, "");

		Transform match = Make("matchPanel", menu.ortaAlan, 38.8f).transform;
		menu.playa1Name = Label("playa1Name", match, -4f, 3.8f, "");
		menu.playa2Name = Label("playa2Name", match, 4f, 3.8f, "");
		Button("playButton", match, 0f, -3.8f, 3f);
		// Empty rather than null: this scene builds no colour lists.
		menu.colorLists = new Transform[0];
		menu.colorImlecs = new Transform[0];

		// One loading menu serves both the MenuController, as loadingText, and the opponent
		// finder.
		SubMenu loading = SlidingMenu("loading", r, "Loading...");
		menu.loadingText = loading.gameObject;

		GameObject picList = Make("oppenentPicList", menu.ortaAlan);
		menu.oppenentPicList = picList.transform;
		BuildOpponentFinder(r, match, picList.transform, loading.gameObject);

		BuildShop(menu, r);
	}

	static void BuildOpponentFinder(Transform root, Transform match, Transform picList, GameObject loading)
	{
		// The finder lives under the menu root, while its scene is a sibling of matchPanel on
		// ortaAlan.
		GameObject go = Make("OppenentFinder", root);
		OppenentFinder finder = go.AddComponent<OppenentFinder>();
		finder.pics = go.AddComponent<Pics>();
		finder.oppenentPicList = picList;
		finder.loading = loading;
		// At the search panel's place on ortaAlan; the finish scene moves it to ortaAlan's origin.
		Transform scene = Make("opponentFinderScene", match.parent, 38.8f).transform;
		finder.opponentFinderScene = scene;

		finder.cups = Make("cups", scene, 0f, 2.4f).transform;
		for (int i = 1; i <= 6; i++)
		{
			Sprite("cup" + i, finder.cups, 0f, 0f, false);
		}
		finder.player1Colors = Make("player1Colors", scene, -3.5f, -2f).transform;
		finder.player2Colors = Make("player2Colors", scene, 3.5f, -2f).transform;
		// Both lists take the colours in ColorNames order, so child i of each list is colour i;
		// every one starts hidden.
		foreach (string color in ColorNames)
		{
			Sprite(color, finder.player1Colors, 0f, 0f, false);
			Sprite(color, finder.player2Colors, 0f, 0f, false);
		}
		// These Renderers are the MeshRenderers that Sprite added.
		finder.player1BackRenderer = Sprite("player1Back", scene, -3.5f, -2f).GetComponent<Renderer>();
		finder.player2BackRenderer = Sprite("player2Back", scene, 3.5f, -2f).GetComponent<Renderer>();
		finder.userColorNameText = Label("userColorNameText", scene, -3.5f, -2.8f, "", false);
		finder.opponentColorNameText = Label("opponentColorNameText", scene, 3.5f, -2.8f, "", false);

		finder.defaultPic = Sprite("defaultPic", scene, 3.5f, -0.55f).gameObject;
		finder.oppenentNameText = Label("oppenentNameText", scene, 3.5f, 1f, "", false);
		// The prize and bet texts are active, but hidden while their areas are inactive.
		finder.prizeArea = Make("prizeArea", scene, 0f, 1f, false);
		finder.prizeText = Label("prizeText", finder.prizeArea.transform, 0f, 0f, "0");
		finder.userBetArea = Make("userBetArea", scene, -3.5f, -3.5f, false);
		finder.userCoinText = Label("userCoinText", finder.userBetArea.transform, 0f, 0f, "0");
		finder.opponentBetArea = Make("opponentBetArea", scene, 3.5f, -3.5f, false);
		finder.opponentCoinText = Label("opponentCoinText", finder.opponentBetArea.transform, 0f, 0f, "0");
		finder.userWinner = Label("userWinner", scene, -3.5f, 2f, "Winner", false).gameObject;
		finder.opponentWinner = Label("opponentWinner", scene, 3.5f, 2f, "Winner", false).gameObject;

		// The replay and emote controls stay hidden inside replayArea until it is turned on.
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
	/// The board: 16 by 8 tiles (gridCOLUMN_ROW from the bottom left), four walls, a Kale for each
	/// team, the power-up, an obstacle, and three pucks a team under Teams/Team0 and Teams/Team1;
	/// the computer's pucks carry AIColliders. In front, the match screen (z -5 and nearer, so it
	/// takes the pointer first). The online game scene holds the same with the networked scripts;
	/// their fields are set by name, as the engine loads a scene's values.
	/// </summary>
	static void BuildGameScene(bool online)
	{
		Camera();
		Transform board = Make("Board", null).transform;
		// At z 1, the background lies behind the tiles and walls at z 0 and the pucks at z -1.
		Sprite("background", board).transform.localPosition = new Vector3(0f, 0f, 1f);

		Transform grids = Make("Grids", board).transform;
		// Column i and row j give x -7.5 + i and y -3.9 + j, so grid0_0 is at (-7.5, -3.9) and
		// grid15_7 at (7.5, 3.1), centred on (0, -0.4).
		for (int i = 0; i < 16; i++)
		{
			for (int j = 0; j < 8; j++)
			{
				tk2dSprite grid = Sprite("grid" + i + "_" + j, grids, -7.5f + i, -3.9f + j);
				grid.tag = "Grid";
				grid.SetSprite("grid");
				BoxCollider2D box = grid.gameObject.AddComponent<BoxCollider2D>();
				// A trigger, so pucks pass over tiles rather than bouncing off them.
				box.isTrigger = true;
				// The hidden light must be the tile's first child: GameController.paintGrid turns
				// on GetChild(0) when it paints the tile.
				Sprite("light", grid.transform, 0f, 0f, false).gameObject.AddComponent<Disappear>();
			}
		}

		// The four walls frame the same centre as the tiles: horizontals at y 4.6 and -5.4,
		// verticals at x -9 and 9, both centred on y -0.4.
		Transform walls = Make("Walls", board).transform;
		Wall("horizontal", walls, 0f, 4.6f, 20f, 2f);
		Wall("horizontal", walls, 0f, -5.4f, 20f, 2f);
		Wall("vertical", walls, -9f, -0.4f, 2f, 10f);
		Wall("vertical", walls, 9f, -0.4f, 2f, 10f);

		// An array of the exact script type, Kale[] or KaleAI[], so the dynamic assignment to the
		// controller's Kales field finds a matching type.
		Array kales = Array.CreateInstance(online ? typeof(Kale) : typeof(KaleAI), 2);
		for (int team = 0; team < 2; team++)
		{
			// kale0 sits at the left edge (x -7.4) and kale1 at the right (x 7.4).
			GameObject kale = Sprite("kale" + team, board, team == 0 ? -7.4f : 7.4f, -0.4f).gameObject;
			kale.tag = "Kale";
			kale.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 2f);
			// Kales[team] is that team's Kale; GameController.KaleHit turns a Kale back into its
			// team with Array.IndexOf.
			kales.SetValue(kale.AddComponent(online ? typeof(Kale) : typeof(KaleAI)), team);
		}
		GameObject powerUp = Sprite("powerUp", board, 0f, 1.6f).gameObject;
		powerUp.tag = "PowerUp";
		powerUp.AddComponent<CircleCollider2D>().radius = 0.4f;
		GameObject engel = Sprite("engel", board, 0f, -2.4f).gameObject;
		engel.tag = "Engel";
		engel.AddComponent<BoxCollider2D>();

		// Four hidden wall-hit particles, shared by every puck through its wallHitParticles field.
		Transform wallHitParticles = Make("wallHitParticles", board).transform;
		for (int i = 0; i < 4; i++)
		{
			Particle("wallHit", wallHitParticles).gameObject.SetActive(false);
		}
		Transform teamsParent = Make("Teams", board).transform;
		// Team0 must come before Team1 and the pucks keep their sibling order:
		// GameController.RpcShoot finds a shot puck as teams[Turn].GetChild(puckIndex), and
		// CallRpcEndTurn lists places in this same order.
		Transform[] teams = { Make("Team0", teamsParent).transform, Make("Team1", teamsParent).transform };
		Vector2[] places = { new Vector2(-5.5f, 1.1f), new Vector2(-5.5f, -2.9f), new Vector2(-3.5f, -0.9f) };
		for (int team = 0; team < 2; team++)
		{
			for (int i = 0; i < places.Length; i++)
			{
				// Team 1 mirrors team 0 in x: puck1 is at (-5.5, 1.1) for team 0 and (5.5, 1.1)
				// for team 1.
				Puck("puck" + (i + 1), teams[team], team == 0 ? places[i].x : -places[i].x, places[i].y, team, wallHitParticles, online);
			}
		}

		GameObject controller = Make("GameController", null);
		// dynamic lets one code path set fields by name on either controller type; a field missing
		// on the chosen type throws at run time.
		dynamic gc = controller.AddComponent(online ? typeof(GameController) : typeof(GameControllerAI));
		gc.teams = teams;
		// Passed as dynamic, so the conversion to the field's type is checked against the array's
		// runtime type.
		gc.Kales = (dynamic)kales;
		gc.colorNames = ColorNames;
		BuildMatchScreen(controller, gc, board, online);
		if (online)
		{
			controller.AddComponent<InGameInputManager>();
		}
	}

	static void Wall(string name, Transform parent, float x, float y, float width, float height)
	{
		GameObject wall = Sprite(name, parent, x, y).gameObject;
		wall.tag = "Duvar";
		wall.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		// Each wall gets two sides; SkeletonAnimation goes on before Duvar, whose Awake looks it
		// up.
		for (int i = 0; i < 2; i++)
		{
			GameObject side = Make("side" + i, wall.transform);
			side.AddComponent<SkeletonAnimation>();
			side.AddComponent<Duvar>();
		}
	}

	/// <summary>
	/// A puck: child 0 the arrow above it with the glow as its child, child 1 its shadow; the
	/// computer's pucks have 8 AIColliders around them, off until the computer looks.
	/// </summary>
	static void Puck(string name, Transform team, float x, float y, int teamNo, Transform wallHitParticles, bool online)
	{
		GameObject puck = Sprite(name, team, x, y).gameObject;
		// Sprite placed it at z 0; z -1 puts pucks in front of the tiles.
		puck.transform.localPosition = new Vector3(x, y, -1f);
		// The tag is Team0 or Team1, matching the parent.
		puck.tag = "Team" + teamNo;
		puck.AddComponent<CircleCollider2D>().radius = 0.4f;
		Rigidbody2D body = puck.AddComponent<Rigidbody2D>();
		body.drag = 3f;
		Transform ok = Sprite("ok", puck.transform).transform;
		// The glow is the arrow's child, with Disappear to fade it.
		Sprite("glow", ok).gameObject.AddComponent<Disappear>();
		Sprite("shadow", puck.transform);
		dynamic playa = puck.AddComponent(online ? typeof(Playa) : typeof(PlayaAI));
		playa.wallHitParticles = wallHitParticles;
		// Made after ok and shadow, the hit particle is the puck's third child and starts hidden.
		playa.puckHitParticle = Particle("puckHit", puck.transform).gameObject;
		playa.puckHitParticle.SetActive(false);
		// Only team 1 pucks in the computer scene get AIColliders.
		if (teamNo == 1 && !online)
		{
			playa.AIColliders = Make("AIColliders", puck.transform).transform;
			for (int i = 0; i < 8; i++)
			{
				// Eight points 45 degrees apart on a circle of radius 2.4: aiCollider0 at (2.4,
				// 0), aiCollider2 at (0, 2.4); each is a hidden trigger of radius 1.2.
				float angle = i * Mathf.PI / 4f;
				GameObject look = Make("aiCollider" + i, playa.AIColliders, 2.4f * (float)System.Math.Cos(angle), 2.4f * (float)System.Math.Sin(angle), false);
				CircleCollider2D area = look.AddComponent<CircleCollider2D>();
				area.radius = 1.2f;
				area.isTrigger = true;
				look.AddComponent<SmartColliderAI>();
			}
		}
	}

	static void BuildMatchScreen(GameObject controller, dynamic gc, Transform board, bool online)
	{
		dynamic ui = controller.AddComponent(online ? typeof(UIController) : typeof(UIControllerAI));
		Transform screen = Make("UI", null).transform;
		// The children's local z values are all 0 or less, so the whole screen lies between the
		// camera and the board.
		screen.localPosition = new Vector3(0f, 0f, -5f);
		ui.background = board.Find("background").GetComponent<tk2dSprite>();
		Transform topUI = Make("topUI", screen, 0f, 4.9f).transform;
		ui.topUI = topUI;
		// The team name labels sit left and right on topUI; GameController.Awake writes the chosen
		// colour names into them.
		gc.teamNames = new[] { Label("team0Name", topUI, -3f, 0f, ""), Label("team1Name", topUI, 3f, 0f, "") };
		Button("pauseButton", topUI, 8.6f, 0f, 0.8f);
		Button("leaveMatchButton", topUI, 7.2f, 0f, 1.2f);
		ui.chatMenuButton = Button("chat", topUI, 5.8f, 0f, 1.2f).GetComponent<Collider2D>();
		GameObject menuButton = Button("menuButton", topUI, -8.4f, 0f, 0.8f);

		GameObject mini = Make("miniMenu", screen, 0f, 4.1f);
		ui.miniMenu = mini.AddComponent<MiniMenu>();
		// The mini menu uses the menuButton's own renderer, and its pressed child's renderer as
		// hover.
		ui.miniMenu.button = menuButton.GetComponent<Renderer>();
		ui.miniMenu.hover = menuButton.transform.GetChild(0).GetComponent<Renderer>();
		ui.soundBar = Button("soundBar", mini.transform, -6.089f, 0f, 1.662f, 0.4f, "Untagged").GetComponent<tk2dSprite>();
		ui.soundImlec = Button("soundImlec", mini.transform, -5.258f, 0f, 0.3f, 0.5f, "Untagged").transform;
		ui.soundImlec.localPosition += new Vector3(0f, 0f, -1f);

		ui.chatMenu = Make("chatMenu", screen, 5.8f, 3.9f, false);
		string[] phrases = { "Hello!", "Well played!", "Good luck!", "Oops!", "Good game!" };
		for (int i = 0; i < phrases.Length; i++)
		{
			// All five buttons are named chatButton, and each sits under its own phraseI parent,
			// 0.7 apart (phrase4 at y -2.8), so "show phrase2/chatButton" picks one.
			GameObject chatButton = Button("chatButton", Make("phrase" + i, ui.chatMenu.transform, 0f, -0.7f * i).transform, 0f, 0f, 2.6f, 0.6f);
			Label("text", chatButton.transform, 0f, 0f, phrases[i]);
		}
		ui.chatBalloonPlayer = Sprite("playerBalloon", screen, -4f, 3f, false);
		ui.chatBalloonPlayerText = Label("playerBalloonText", ui.chatBalloonPlayer.transform, 0f, 0f, "");
		ui.chatBalloonAI = Sprite("opponentBalloon", screen, 4f, 3f, false);
		ui.chatBalloonAIText = Label("opponentBalloonText", ui.chatBalloonAI.transform, 0f, 0f, "");

		SubMenu pause = SlidingMenu("PauseMenu", screen, "Paused", true);
		// The pause menu sits at world z -7 and its buttons at -8; its 19.2 by 10.8 collider lies
		// behind those buttons.
		pause.transform.localPosition = new Vector3(0f, 0f, -2f);
		pause.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(19.2f, 10.8f);
		Button("resumeButton", pause.transform, 0f, -1f, 3f).transform.localPosition += new Vector3(0f, 0f, -1f);
		Button("restartButton", pause.transform, 0f, -2.2f, 3f).transform.localPosition += new Vector3(0f, 0f, -1f);
		ui.pauseMenu = pause.gameObject;

		SubMenu tutorial = SlidingMenu("Tutorial", screen, "Drag a puck to shoot it", true);
		// The tutorial sits at world z -6 and its skip button at -7, both behind the pause menu's
		// buttons at -8.
		tutorial.transform.localPosition = new Vector3(0f, 0f, -1f);
		tutorial.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(19.2f, 10.8f);
		Button("skipButton", tutorial.transform, 0f, -2f, 3f).transform.localPosition += new Vector3(0f, 0f, -1f);
		// The drag hint sprite is built on the board, not on the screen, and starts hidden.
		tutorial.gameObject.AddComponent<Tutorial>().dragAnim = Sprite("dragAnim", board, -4.5f, -0.9f, false).gameObject;
		gc.tutorial = tutorial.gameObject;

		gc.plusTenTexts = Make("plusTenTexts", screen, 0f, 1.49f).transform;
		SubMenu loading = SlidingMenu("loadingScreen", screen, "Loading...");
		// At world z -4 - 5 = -9, the loading screen is the nearest layer of the match screen.
		loading.transform.localPosition = new Vector3(0f, 0f, -4f);
		gc.loadingScreen = loading.gameObject;

		// The screen's colliders only take the pointer; the pucks pass under them.
		foreach (Collider2D collider in screen.GetComponentsInChildren<Collider2D>(true))
		{
			// Passing true includes inactive colliders, such as those of the hidden menus and chat
			// buttons; this runs after every screen object exists.
			collider.isTrigger = true;
		}
	}

	/// <summary>
	/// A shop item: "price" (with its "Text"), "equip" and "equipped", and its own "Text" label.
	/// </summary>
	static Transform ShopItem(string name, Transform parent, string label, string price)
	{
		// Two labels are named Text: the price's, one level down under price, and the item's own.
		GameObject item = Make(name, parent);
		item.AddComponent<UnityEngine.UI.Button>();
		UIText("Text", Make("price", item.transform).transform, price);
		UIText("equip", item.transform, "Equip").gameObject.SetActive(false);
		UIText("equipped", item.transform, "Equipped").gameObject.SetActive(false);
		UIText("Text", item.transform, label);
		return item.transform;
	}

	static void BuildShop(MenuController menu, Transform root)
	{
		// The UI camera and the whole shop start hidden; inside the shop, mainScene is the only
		// active sub-scene.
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

		// Each button name is paired with the ShopScreen method its click calls.
		List<(string, UnityEngine.Events.UnityAction)> buttons = new List<(string, UnityEngine.Events.UnityAction)>
		{
			("iconsButton", shop.getIconsScene), ("specialsButton", shop.getSpecialsScene), ("coinsButton", shop.getCoinScene),
			("removeAdsButton", shop.onRemoveAdClicked), ("shopBackButton", shop.onBackButtonClicked),
			("yesButton", shop.onYesButtonClicked), ("noButton", shop.removePopUp)
		};
		foreach ((string name, UnityEngine.Events.UnityAction action) in buttons)
		{
			// yesButton and noButton go in the info pop-up, shopBackButton straight under the
			// shop, and the rest on mainScene.
			Transform parent = name == "yesButton" || name == "noButton" ? shop.infoPopUp.transform : name == "shopBackButton" ? t : shop.mainScene.transform;
			Make(name, parent).AddComponent<UnityEngine.UI.Button>().onClick.AddListener(action);
		}
		for (int i = 0; i < 15; i++)
		{
			// Prices step by 250: icon0 costs 250 and icon14 costs 3750.
			Transform icon = ShopItem("icon" + i, shop.iconList.transform, "Icon " + i, (250 * (i + 1)).ToString());
			// icon is declared inside the loop, so each closure keeps its own item.
			icon.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => shop.onIconClicked(icon));
		}
		string[] specials = { "Fire", "Ice", "Stars", "Smoke", "Rainbow" };
		// These prices are display text only; nothing here parses them.
		string[] specialPrices = { "1.000", "1.500", "2.000", "2.500", "3.000" };
		for (int i = 0; i < specials.Length; i++)
		{
			Transform special = ShopItem(specials[i], shop.specialsScene.transform, specials[i], specialPrices[i]);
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
