/*
 * Drives the game end to end through Driver and Play: each test starts the program, clicks and
 * drags named objects, runs frames and checks scenes, texts, sprites, positions and stored prefs.
 * xUnit builds a new instance of the class for each test, so each test gets its own Play, which
 * Dispose ends. StartMatch skips the menus by writing the prefs a first game leaves and loading
 * GameSceneWithAI directly; SkipTutorial and RunUntil then advance frames. Coin checks follow the
 * 25 stake on 200 coins: a win gives 225, a loss 175 and a draw leaves 200.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class MatchTests : IDisposable
{
	readonly Play play = new Play();

	public void Dispose()
	{
		play.Dispose();
	}

	static Vector3 Position(string path)
	{
		return Play.Find(path).transform.position;
	}

	/// <summary>
	/// Sets z to -1 along with x and y; the computer-shot test compares whole positions, so that z
	/// is part of its expected vectors.
	/// </summary>
	static void Place(string path, float x, float y)
	{
		Play.Find(path).transform.position = new Vector3(x, y, -1f);
	}

	static string Sprite(string path)
	{
		return Play.Find(path).GetComponent<tk2dSprite>().CurrentSprite.name;
	}

	/// <summary>
	/// The match as the first game loads it: arena 1's stakes, team 0 red and team 1 blue.
	/// </summary>
	void StartMatch(int aiGame = 1)
	{
		play.Start();
		PlayerPrefs.SetInt("Coin", 200);
		PlayerPrefs.SetInt("AIGame", aiGame);
		PlayerPrefs.SetInt("Team0Color", 0);
		PlayerPrefs.SetInt("Team1Color", 1);
		PlayerPrefs.SetInt("ArenaId", 1);
		PlayerPrefs.SetInt("BetAmount", 25);
		PlayerPrefs.SetInt("PrizeAmount", 50);
		VariableKeeper.Instance.isAiGame = true;
		Driver.LoadScene("GameSceneWithAI");
	}

	static void SkipTutorial()
	{
		Driver.Run(0.1f);
		Driver.Click("skipButton");
		Driver.Run(1f);
	}

	/// <summary>
	/// Steps one frame at a time, counting Driver.FrameTime per step, until done returns true or
	/// the given seconds of frame time have passed. done is checked before each step, so nothing
	/// runs if it already holds; callers assert the condition afterwards, since a timeout only ends
	/// the loop.
	/// </summary>
	static void RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += Driver.FrameTime)
		{
			Driver.Step();
		}
	}

	[Fact]
	public void ArenaOneFallsBackToTheComputerAndLoadsTheMatch()
	{
		play.Start();
		PlayerPrefs.SetInt("FirstGame", 1);
		PlayerPrefs.SetInt("AIGame", 0);
		Driver.Click("playAsGuestButton");
		Driver.Click("arena1");
		// Sixteen seconds of frames pass with no other player; the asserts that follow require the
		// computer to have been chosen instead.
		Driver.Run(16f);
		Assert.True(VariableKeeper.Instance.isAiGame);
		Assert.NotEqual(string.Empty, Play.Text("oppenentNameText"));
		Assert.NotEqual(PlayerPrefs.GetInt("Team0Color"), PlayerPrefs.GetInt("Team1Color"));

		Driver.Run(5f);
		Assert.Equal("GameSceneWithAI", Driver.ActiveScene);
		// Team1Color indexes this list of names, so the stored color must match the text shown as
		// team1Name.
		Assert.Equal(new[] { "Red", "Blue", "Green", "Yellow", "Purple" }[PlayerPrefs.GetInt("Team1Color")], Play.Text("team1Name"));
		Assert.True(Play.Find("Team1/puck1").GetComponent<PlayaAI>().isAI);
	}

	[Fact]
	public void OtherArenasNeedCoinsAndComeBackWithNoMatchFound()
	{
		play.Start();
		PlayerPrefs.SetInt("FirstGame", 1);
		Driver.Click("playAsGuestButton");
		Driver.Run(0.6f);
		Driver.Click("arena3");
		Assert.Equal("You don't have enough coins. Buy some ?", Play.Text("warningText"));

		// The stub reads this variable on every reachability check, so setting it only around this
		// click makes just arena1 see no connection, while arena2 below sees the network.
		Environment.SetEnvironmentVariable("PUCK_OFFLINE", "1");
		Driver.Click("arena1");
		Environment.SetEnvironmentVariable("PUCK_OFFLINE", null);
		Assert.Equal("No Internet Connection", Play.Text("warningText"));

		Driver.Click("arena2");
		// Clicking arena2 opens a listening match named after the arena; ListMatches connects on
		// its own, and a LIST request is answered and closed without taking the player's place.
		Assert.Contains(NetworkManager.ListMatches(), match => match.name == "arena2");
		Driver.Run(16f);
		// After 16 s nobody has joined, so the match is gone and the list comes back empty.
		Assert.Empty(NetworkManager.ListMatches());
		Assert.Equal("MainScene", Driver.ActiveScene);
		Assert.Equal("No Match Found", Play.Text("warningText"));
		// xUnit rounds both values to one decimal place before comparing, so any x that rounds to
		// -19.4 passes.
		Assert.Equal(-19.4f, Position("ortaAlan").x, 1);
	}

	[Fact]
	public void FirstGameShotPaintsStopsAndTheComputerAnswers()
	{
		play.Start();
		Driver.Click("playAsGuestButton");
		Driver.Run(2f);
		Assert.Equal("GameSceneWithAI", Driver.ActiveScene);
		SkipTutorial();
		Assert.Null(Play.Find("Tutorial"));

		GameControllerAI gc = GameControllerAI.Instance;
		Vector3 start = Position("Team0/puck3");
		Driver.Drag("Team0/puck3", 3f, 0f);
		Driver.Run(0.3f);
		Assert.True(Position("Team0/puck3").x > start.x + 1f);
		// The tile the shot crosses takes the sprite named grid plus the shooting team's name
		// text, team 0's here.
		Assert.Equal("grid" + gc.teamNames[0].text, Sprite("grid5_3"));

		RunUntil(() => gc.Turn == 1, 6f);
		Assert.Equal(1, gc.Turn);
		Vector3[] computer = { Position("Team1/puck1"), Position("Team1/puck2"), Position("Team1/puck3") };
		RunUntil(() => gc.Turn == 0, 8f);
		Assert.Equal(0, gc.Turn);
		// At least one of the three computer pucks must have moved during its turn.
		Assert.True(computer[0] != Position("Team1/puck1") || computer[1] != Position("Team1/puck2") || computer[2] != Position("Team1/puck3"));
	}

	[Fact]
	public void MatchScreenPausesResumesChatsAndLeavesWithALoss()
	{
		play.Start();
		Driver.Click("playAsGuestButton");
		Driver.Run(2f);
		Driver.Click("Tutorial");
		Driver.Run(1f);

		Driver.Click("pauseButton");
		Driver.Run(1f);
		Assert.NotNull(Play.Find("PauseMenu"));
		Driver.Click("resumeButton");
		Driver.Run(1f);
		Assert.Null(Play.Find("PauseMenu"));
		Driver.Click("pauseButton");
		Driver.Run(1f);
		Assert.NotNull(Play.Find("PauseMenu"));
		Driver.Click("restartButton");
		Driver.Step();
		Assert.Equal("GameSceneWithAI", Driver.ActiveScene);
		Assert.Null(Play.Find("PauseMenu"));
		SkipTutorial();

		// Closed within its fade-in, the mini menu stays unclickable.
		Driver.Click("menuButton");
		Driver.Click("menuButton");
		Driver.Run(0.5f);
		Assert.False(Play.Find("soundImlec").GetComponent<Collider2D>().enabled);

		Driver.Click("menuButton");
		Driver.Run(0.4f);
		Driver.Drag("soundImlec", -0.831f, 0f);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Sound"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Music"));

		Driver.Click("chat");
		Assert.NotNull(Play.Find("chatMenu"));
		Driver.Click("phrase4/chatButton");
		Assert.Equal("Good game!", Play.Text("playerBalloonText"));
		Assert.Null(Play.Find("chatMenu"));

		// Leaving counts as a loss: coinText then reads 175, and after 2.6 s more the opponent's
		// side shows the 50 prize.
		Driver.Click("leaveMatchButton");
		Driver.Run(1.5f);
		Assert.Equal("MainScene", Driver.ActiveScene);
		Assert.Equal("175", Play.Text("coinText"));
		Assert.NotNull(Play.Find("opponentWinner"));
		Driver.Run(2.6f);
		Assert.Equal("50", Play.Text("opponentCoinText"));
		Driver.Click("finishBackButton");
		Driver.Run(0.6f);
		Assert.Equal(-19.4f, Position("ortaAlan").x, 1);
		Assert.NotNull(Play.Find("arena1"));
	}

	[Fact]
	public void KaleAtZeroWinsThePotAndTheComputerAnswersARematch()
	{
		StartMatch();
		// Puck 3 is placed and kale 1 set to 10 health so the 3-unit shot can finish it; the
		// result asserted is health 0, winner 0 and the 25 stake added to the 200 coins.
		Place("Team0/puck3", 5.5f, -0.4f);
		GameControllerAI.Instance.Kales[1].health = 10f;
		SkipTutorial();
		Driver.Drag("Team0/puck3", 3f, 0f);
		Driver.Run(0.3f);
		Assert.Equal(0f, GameControllerAI.Instance.Kales[1].health);
		Assert.Equal(0, VariableKeeper.Instance.winnerId);
		Assert.Equal(225, PlayerPrefs.GetInt("Coin"));

		RunUntil(() => Driver.ActiveScene == "MainScene", 3f);
		Driver.Step();
		Assert.Equal("225", Play.Text("coinText"));
		Assert.NotNull(Play.Find("userWinner"));
		Driver.Run(2.6f);
		Assert.Equal("50", Play.Text("userCoinText"));
		Assert.Equal("0", Play.Text("prizeText"));

		// The answer comes within 3 s; a refusal hides it 2 s after, so no sooner than 3.5 s.
		Driver.Click("replayButton");
		Driver.Run(3.1f);
		// Either answer passes: a confirmation must lead back to GameSceneWithAI within 3.4 more
		// seconds, and a rejection must hide replayArea and put ortaAlan back at -19.4.
		if (Play.Text("replayText") == "Opponent Confirmed")
		{
			Driver.Run(3.4f);
			Assert.Equal("GameSceneWithAI", Driver.ActiveScene);
		}
		else
		{
			Assert.Equal("Opponent Rejected", Play.Text("replayText"));
			Driver.Run(2.6f);
			Assert.Null(Play.Find("replayArea"));
			Assert.Equal(-19.4f, Position("ortaAlan").x, 1);
		}
	}

	[Fact]
	public void AfterTheLastTurnTheTilesDecideAndADrawReturnsBothStakes()
	{
		StartMatch();
		GameControllerAI gc = GameControllerAI.Instance;
		gc.maxTurns = 1;
		// With the board as it loads, ending the only turn gives winnerId 2, a draw, and the coins
		// stay at 200; after the finish screen's 2.6 s each side shows its 25 returned.
		gc.EndTurn();
		Assert.Equal(2, VariableKeeper.Instance.winnerId);
		Assert.Equal(200, PlayerPrefs.GetInt("Coin"));
		RunUntil(() => Driver.ActiveScene == "MainScene", 3f);
		Driver.Run(2.6f);
		Assert.Equal("25", Play.Text("userCoinText"));
		Assert.Equal("25", Play.Text("opponentCoinText"));

		StartMatch();
		// Unlike the first half, 0.1 s of frames runs before EndTurn; the outcome asserted then is
		// a win for team 0, so 200 + 25 = 225 coins.
		Driver.Run(0.1f);
		gc = GameControllerAI.Instance;
		gc.maxTurns = 1;
		gc.EndTurn();
		Assert.Equal(0, VariableKeeper.Instance.winnerId);
		Assert.Equal(225, PlayerPrefs.GetInt("Coin"));
	}

	[Fact]
	public void StillPucksPaintOnlyOnTheirTurnAndTheTurnWaitsForTheLastToStop()
	{
		StartMatch();
		Place("Team1/puck3", -1.5f, -0.9f);
		// After one frame only grid2_5 is red, team 0's color from StartMatch; the two other tiles
		// checked stay plain.
		Driver.Run(0.1f);
		Assert.Equal("gridRed", Sprite("grid2_5"));
		Assert.Equal("grid", Sprite("grid13_5"));
		Assert.Equal("grid", Sprite("grid6_3"));

		GameControllerAI gc = GameControllerAI.Instance;
		SkipTutorial();
		Driver.Drag("Team0/puck3", 3f, 0f);
		bool turnPassedEarly = false;
		RunUntil(() =>
		{
			// Records whether the turn ever read 1 while movingList was not empty, which must
			// never happen before the loop ends.
			turnPassedEarly |= gc.Turn == 1 && gc.movingList.Count > 0;
			return gc.Turn == 1;
		}, 8f);
		Assert.False(turnPassedEarly);
		Assert.Equal(1, gc.Turn);
		// Once the turn passes, team 1's puck 3 is right of centre, grid9_3 is blue and the puck's
		// velocity is exactly zero.
		Assert.True(Position("Team1/puck3").x > 0f);
		Assert.Equal("gridBlue", Sprite("grid9_3"));
		Assert.Equal(Vector2.zero, Play.Find("Team1/puck3").GetComponent<Rigidbody2D>().velocity);
	}

	[Fact]
	public void ComputerShootsWithItsBestScoringPuckAndALossTakesTheBet()
	{
		StartMatch();
		// The asserts below require pucks 1 and 2 to stay exactly where they are placed here, so
		// the shot that drops kale 0 to zero health must come from puck 3.
		Place("Team1/puck1", 4f, 3.1f);
		Place("Team1/puck2", 4f, -3.9f);
		Place("Team1/puck3", -5f, -0.4f);
		GameControllerAI gc = GameControllerAI.Instance;
		gc.Kales[0].health = 10f;
		Driver.Run(0.1f);
		gc.EndTurn();
		RunUntil(() => gc.Kales[0].health == 0f, 3f);
		Assert.Equal(new Vector3(4f, 3.1f, -1f), Position("Team1/puck1"));
		Assert.Equal(new Vector3(4f, -3.9f, -1f), Position("Team1/puck2"));
		Assert.Equal(0f, gc.Kales[0].health);
		Assert.Equal(1, VariableKeeper.Instance.winnerId);
		// A loss takes the 25 stake: 200 - 25 = 175.
		Assert.Equal(175, PlayerPrefs.GetInt("Coin"));
	}

	[Fact]
	public void SecondPlayerDragsTheOtherTeam()
	{
		// With AIGame 0 team 1 is played by hand; its drag during team 0's turn must leave the
		// puck where it was.
		StartMatch(0);
		GameControllerAI gc = GameControllerAI.Instance;
		SkipTutorial();
		Vector3 start = Position("Team1/puck1");
		Driver.Drag("Team1/puck1", -3f, 0f);
		Driver.Run(1f);
		Assert.Equal(start, Position("Team1/puck1"));

		gc.EndTurn();
		// After EndTurn and 2 s of frames the puck still hasn't moved by itself; only the second
		// drag sends it left.
		Driver.Run(2f);
		Assert.Equal(start, Position("Team1/puck1"));
		Driver.Drag("Team1/puck1", -3f, 0f);
		Driver.Run(1f);
		Assert.True(Position("Team1/puck1").x < start.x - 1f);
	}

	[Fact]
	public void HitsResizeTheTeamsShakeTheCameraAndAnimateTheWall()
	{
		StartMatch();
		Place("Team0/puck3", -1.5f, 1.6f);
		SkipTutorial();
		Driver.Drag("Team0/puck3", 3f, 0f);
		Driver.Run(0.1f);
		// One frame after the shot the main camera is off its rest position at (0, 0, -10), and
		// 1.5 s later it is back there.
		Assert.NotEqual(new Vector3(0f, 0f, -10f), Camera.main.transform.position);
		Driver.Run(1.5f);
		Assert.Equal(new Vector3(0f, 0f, -10f), Camera.main.transform.position);
		// The hit team's puck is asserted at scale 0.7 and the shooter's at 1, to two decimal
		// places.
		Assert.Equal(0.7f, Play.Find("Team1/puck1").transform.localScale.x, 2);
		Assert.Equal(1f, Play.Find("Team0/puck1").transform.localScale.x, 2);

		// The third child of Walls is taken as the left wall; its first child must be playing the
		// animation named animation.
		Transform leftWall = Play.Find("Walls").transform.GetChild(2);
		Assert.Equal("animation", leftWall.GetChild(0).GetComponent<SkeletonAnimation>().AnimationName);
		Assert.True(Play.Find("wallHitParticles").transform.GetChild(0).gameObject.activeSelf);
	}
}
