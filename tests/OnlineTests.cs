/*
 * Runs the multiplayer parts, some with a second copy of the program as the other player. The full
 * match test starts the assembly's Program in a child process with its own prefs file, feeds it a
 * timed script on standard input, and compares its printed output and prefs with what this side
 * sees. Because both processes talk over the network, waiting uses RunUntil in wall-clock time
 * instead of Driver.Run. The other tests call the lobby and match RPC methods directly on one side
 * to check colours, start timing and forfeits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class OnlineTests : IDisposable
{
	readonly Play play = new Play();
	/// <summary>
	/// This is the child process's prefs file; Dispose removes it along with this side's file.
	/// </summary>
	readonly string otherPrefs = Path.Combine(Path.GetTempPath(), "puck-test-" + Guid.NewGuid() + ".txt");

	public void Dispose()
	{
		play.Dispose();
		File.Delete(otherPrefs);
	}

	/// <summary>
	/// Runs frames in real time until done, as the other example does, for at most the given time.
	/// </summary>
	static bool RunUntil(Func<bool> done, float seconds)
	{
		// Each pass steps one frame, then sleeps one frame's length, so the other process gets
		// real time to answer. Returning false on timeout lets Assert.True report which wait
		// failed.
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Driver.Step();
			Thread.Sleep((int)(Driver.FrameTime * 1000));
		}
		return true;
	}

	static void RunFor(float seconds)
	{
		// The condition never holds, so this runs frames for the full time and drops the result.
		RunUntil(() => false, seconds);
	}

	/// <summary>
	/// The online game scene as the two sides load it, this side the server or the client.
	/// </summary>
	void StartOnlineMatch(bool isServer, float seconds = 3.5f)
	{
		// seconds is how long the splash and menu run before the match scene; the forfeit test
		// passes 121 so the interstitial after the match is due.
		play.Start(seconds);
		PlayerPrefs.SetInt("Coin", 200);
		PlayerPrefs.SetInt("BetAmount", 25);
		PlayerPrefs.SetInt("PrizeAmount", 50);
		PlayerPrefs.SetInt("ArenaId", 1);
		// The flag is set on both singletons before the scene loads, and one Step lets the scene
		// start with it.
		VariableKeeper.Instance.isServer = isServer;
		MenuLobbyManager.Instance.isServer = isServer;
		Driver.LoadScene("GameScene");
		Driver.Step();
	}

	[Fact]
	public void TwoPlayersMeetPlayTheirTurnsAndTheLeaverLoses()
	{
		// The child begins as a returning player with 300 coins who has played before, so it
		// reaches the arena panel directly.
		File.WriteAllText(otherPrefs, "FirstLoad\t1\nFirstGame\t1\nCoin\t300\nPlayerName0\tAlice\n");
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true
		};
		// PUCK_PREFS points the child at its own prefs file.
		start.Environment["PUCK_PREFS"] = otherPrefs;
		using (Process server = Process.Start(start))
		{
			// An empty handler drains standard error, so a full pipe cannot stall the child.
			server.ErrorDataReceived += (sender, e) => { };
			server.BeginErrorReadLine();
			// The child's script, as the server: it waits, opens arena 1, shoots Team0/puck3 and
			// sends a chat phrase. It then prints Team1/puck1 after this side's shot and leaves
			// the match. Closing input ends the script.
			server.StandardInput.Write("wait 4\nclick playAsGuestButton\nwait 0.6\nclick arena1\nwait 16\ndrag Team0/puck3 3 0\nclick chat\nwait 0.3\nclick phrase1/chatButton\nwait 12\nshow Team1/puck1\nclick leaveMatchButton\nwait 4\n");
			server.StandardInput.Close();

			play.Start();
			PlayerPrefs.SetInt("FirstGame", 1);
			PlayerPrefs.SetString("PlayerName0", "Bob");
			// The child must host a match first; this side waits up to 20 s to see it listed, then
			// joins arena 1 as the client.
			Assert.True(RunUntil(() => NetworkManager.ListMatches().Count > 0, 20f));
			Driver.Click("playAsGuestButton");
			RunFor(0.6f);
			Driver.Click("arena1");
			Assert.False(VariableKeeper.Instance.isServer);

			Assert.True(RunUntil(() => Driver.ActiveScene == "GameScene", 15f));
			Assert.Equal("Alice", VariableKeeper.Instance.playerName1);
			string[] colors = { "Red", "Blue", "Green", "Yellow", "Purple" };
			Assert.NotEqual(PlayerPrefs.GetInt("Team0Color"), PlayerPrefs.GetInt("Team1Color"));
			Driver.Step();
			// Team names follow the colour list by index, so Team1Color picks the label.
			Assert.Equal(colors[PlayerPrefs.GetInt("Team1Color")], Play.Text("team1Name"));

			GameController gc = GameController.Instance;
			// Turn 1 means the server's shot is in; its puck position and the chat text arrive
			// with it.
			Assert.True(RunUntil(() => gc.Turn == 1, 25f));
			Assert.Equal(2.79f, Play.Find("Team0/puck3").transform.position.x, 2);
			Assert.Equal("Well played!", UIController.Instance.chatBalloonAIText.text);
			Driver.Drag("Team1/puck1", -3f, 0f);
			Assert.True(RunUntil(() => gc.Turn == 0, 8f));
			// The puck's resting place here is compared with what the child prints, so both sides
			// must have seen the same shot.
			Vector3 shot = Play.Find("Team1/puck1").transform.position;

			Assert.True(RunUntil(() => Driver.ActiveScene == "MainScene", 20f));
			Driver.Step();
			// The leaver loses: this side goes from 200 to 225 and is shown as winner, while the
			// child goes from 300 to 275.
			Assert.Equal(225, PlayerPrefs.GetInt("Coin"));
			Assert.NotNull(Play.Find("userWinner"));

			Assert.True(server.WaitForExit(20000));
			string output = server.StandardOutput.ReadToEnd();
			Assert.Contains("Teams/Team1/puck1: active True, position " + shot, output);
			Assert.Contains("Coin\t275", File.ReadAllText(otherPrefs));
		}
	}

	[Fact]
	public void ColourPairDiffersAndTheClientSeesItSwapped()
	{
		// Over 20 draws, the server always picks two different colours and shows the first. The
		// client, given the same pair, keeps the ids but shows the second, its own team's colour.
		play.Start();
		MenuLobbyManager lobby = MenuLobbyManager.Instance;
		for (int i = 0; i < 20; i++)
		{
			lobby.isServer = true;
			lobby.getColorIds();
			int team0 = PlayerPrefs.GetInt("Team0Color"), team1 = PlayerPrefs.GetInt("Team1Color");
			Assert.NotEqual(team0, team1);
			Assert.Equal(Play.Text("userColorNameText"), Play.Find("player1Colors").transform.GetChild(team0).name);

			lobby.isServer = false;
			lobby.RpcSendColorIds(team0, team1);
			Assert.Equal(team0, PlayerPrefs.GetInt("Team0Color"));
			Assert.Equal(team1, PlayerPrefs.GetInt("Team1Color"));
			Assert.Equal(Play.Text("userColorNameText"), Play.Find("player1Colors").transform.GetChild(team1).name);
		}
	}

	[Fact]
	public void ServerStartsWithoutTheReadyFlagAfterSixSeconds()
	{
		play.Start();
		VariableKeeper.Instance.isServer = true;
		OppenentFinder.Instance.isOnlineGame = true;
		OppenentFinder.Instance.loading.SetActive(true);
		// Without a ready flag, the server waits past six seconds and starts within the next 1.5;
		// with the flag, it starts within 1.5.
		Driver.Run(6f);
		Assert.Equal("MainScene", Driver.ActiveScene);
		Driver.Run(1.5f);
		Assert.Equal("GameScene", Driver.ActiveScene);

		play.Start();
		VariableKeeper.Instance.isServer = true;
		OppenentFinder.Instance.isOnlineGame = true;
		OppenentFinder.Instance.loading.SetActive(true);
		MenuLobbyManager.Instance.CmdSendReadyFlag();
		Driver.Run(1.5f);
		Assert.Equal("GameScene", Driver.ActiveScene);

		// A client that joins late in the search and sends no flag: the search's give-up time
		// passes while the match starts.
		play.Start();
		PlayerPrefs.SetInt("FirstGame", 1);
		Driver.Click("playAsGuestButton");
		Driver.Run(0.6f);
		Driver.Click("arena1");
		// The client joins 15.9 s into the search.
		Driver.Run(15.3f);
		OppenentFinder.Instance.isClientJoined = true;
		MenuLobbyManager.Instance.RpcClientJoined();
		Driver.Run(12f);
		Assert.Equal("GameScene", Driver.ActiveScene);
	}

	[Fact]
	public void ForfeitLosesForTheLeaverOnEachSide()
	{
		StartOnlineMatch(true, 121f);
		// Forfeiting on the server makes team 1 the winner and leaves 175 of 200 coins.
		InGameInputManager.Instance.CallCmdForfeited(true);
		Assert.Equal(1, VariableKeeper.Instance.winnerId);
		Assert.Equal(175, PlayerPrefs.GetInt("Coin"));
		// When the finish scene runs out, the server is back on the arena panel, with the ad due.
		string logged = Play.Logged(() => Driver.Run(15f));
		Assert.Equal(-19.4f, Play.Find("ortaAlan").transform.position.x, 1);
		Assert.Contains("Heyzap interstitial shown", logged);

		StartOnlineMatch(false);
		// On the client, a finish with winner 1 ends as a win for this side: 225 coins, back to
		// the menu, winnerId 0 and the winner shown.
		GameController.Instance.RpcFinishMatch(1);
		Assert.Equal(225, PlayerPrefs.GetInt("Coin"));
		Driver.Run(1.5f);
		Assert.Equal("MainScene", Driver.ActiveScene);
		Driver.Step();
		Assert.Equal(0, VariableKeeper.Instance.winnerId);
		Assert.NotNull(Play.Find("userWinner"));
	}
}
