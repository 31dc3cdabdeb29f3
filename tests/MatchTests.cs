using System;
using UnityEngine;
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
		Driver.Click("playAsGuestButton");
		Driver.Click("arena1");
		Driver.Run(16f);
		Assert.True(VariableKeeper.Instance.isAiGame);
		Assert.NotEqual(string.Empty, Play.Text("oppenentNameText"));
		Assert.NotEqual(PlayerPrefs.GetInt("Team0Color"), PlayerPrefs.GetInt("Team1Color"));

		Driver.Run(5f);
		Assert.Equal("GameSceneWithAI", Driver.ActiveScene);
		Assert.Equal(new[] { "Red", "Blue", "Green", "Yellow", "Purple" }[PlayerPrefs.GetInt("Team1Color")], Play.Text("team1Name"));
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

		Driver.Click("arena2");
		Driver.Run(16f);
		Assert.Equal("MainScene", Driver.ActiveScene);
		Assert.Equal("No Match Found", Play.Text("warningText"));
		Assert.Equal(-19.4f, Position("ortaAlan").x, 1);
	}

	[Fact]
	public void FirstGameShotPaintsStopsAndTheComputerAnswers()
	{
		play.Start();
		Driver.Click("playAsGuestButton");
		Driver.Run(2f);
		Assert.Equal("GameSceneWithAI", Driver.ActiveScene);
		Driver.Click("skipButton");
		Driver.Run(1f);
		Assert.Null(Play.Find("Tutorial"));

		GameControllerAI gc = GameControllerAI.Instance;
		Vector3 start = Position("Team0/puck3");
		Driver.Drag("Team0/puck3", 3f, 0f);
		Driver.Run(0.3f);
		Assert.True(Position("Team0/puck3").x > start.x + 1f);
		Assert.Equal("grid" + gc.teamNames[0].text, Sprite("grid5_3"));

		RunUntil(() => gc.Turn == 1, 6f);
		Assert.Equal(1, gc.Turn);
		Vector3[] computer = { Position("Team1/puck1"), Position("Team1/puck2"), Position("Team1/puck3") };
		RunUntil(() => gc.Turn == 0, 8f);
		Assert.Equal(0, gc.Turn);
		Assert.True(computer[0] != Position("Team1/puck1") || computer[1] != Position("Team1/puck2") || computer[2] != Position("Team1/puck3"));
	}
}
