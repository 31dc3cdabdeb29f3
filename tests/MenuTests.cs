/*
 * Drives the menu scenes frame by frame through Driver and checks both what they show and what
 * they store in PlayerPrefs. Each test gets a fresh Play whose prefs file is deleted on Dispose.
 * play.Start resets to that file and runs the splash for 3.5 seconds by default, so a second call
 * acts as the next launch with the same saved values. Tests check displayed text through
 * Play.Text, the shared VariableKeeper.Instance and PlayerPrefs together, so a change to any one
 * of them shows up here.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : IDisposable
{
	/// <summary>
	/// A new instance per test gives each test its own prefs file, so saved values never leak
	/// between tests.
	/// </summary>
	readonly Play play = new Play();

	public void Dispose()
	{
		play.Dispose();
	}

	[Fact]
	public void SplashRunsItsAnimationAndSoundThenLoadsTheMenu()
	{
		// This resets without running the splash, so the volume set next is in place before the
		// scene loads and reads it.
		Driver.Reset(play.prefsFile);
		PlayerPrefs.SetFloat("Sound", 0.4f);
		Driver.LoadScene("Splash");
		SkeletonAnimation anim = Play.Find("Splash").GetComponent<SkeletonAnimation>();
		AudioSource sound = Play.Find("Splash").GetComponent<AudioSource>();
		Assert.Equal(0.4f, AudioListener.volume);

		// The splash timeline as asserted: no animation at 0.45 s, the animation by 0.65 s, and
		// silence until 1.25 s, when the sound plays with the scene unchanged. The main menu
		// follows by 2.75 s.
		Driver.Run(0.45f);
		Assert.Null(anim.state.GetCurrent(0));
		Driver.Run(0.2f);
		Assert.Equal("animation", anim.AnimationName);
		Assert.False(sound.isPlaying);

		Driver.Run(0.6f);
		Assert.True(sound.isPlaying);
		Assert.Equal("Splash", Driver.ActiveScene);

		Driver.Run(1.5f);
		Assert.Equal("MainScene", Driver.ActiveScene);
	}

	[Fact]
	public void FirstStartGivesCoinsAndAGuestNameThatTheNextStartKeeps()
	{
		play.Start();
		string name = PlayerPrefs.GetString("PlayerName0");
		// A first start makes a name of "Guest_" plus four digits and saves it; 200 coins is the
		// starting balance.
		Assert.Matches("^Guest_[0-9]{4}$", name);
		Assert.Equal("200", Play.Text("coinText"));
		Assert.Equal(name, Play.Text("guestNameText"));
		Assert.Equal(name, Play.Text("profileText"));
		Assert.Equal(name, VariableKeeper.Instance.playerName0);
		Assert.Equal(-1, VariableKeeper.Instance.currentIconId);

		// Values written between two starts are what the second start must read back: icon 3, and
		// special 2, which is the one named "Stars".
		PlayerPrefs.SetInt("Coin", 40);
		PlayerPrefs.SetInt("CurrentIconId", 3);
		PlayerPrefs.SetInt("CurrentSpecialId", 2);
		play.Start();
		Assert.Equal("40", Play.Text("coinText"));
		Assert.Equal(name, Play.Text("profileText2"));
		Assert.InRange(PlayerPrefs.GetInt("Old"), 0, 1);
		Assert.Equal(3, VariableKeeper.Instance.currentIconId);
		Assert.Equal("Stars", VariableKeeper.Instance.currentSpecialName);
	}

	[Fact]
	public void BackFromAMatchOpensTheArenaView()
	{
		play.Start();
		// The flag makes the menu open slid to the arena panel, 19.4 units left, with a warning
		// that clears the flag and is gone within two seconds.
		VariableKeeper.Instance.noMatchFounded = true;
		Driver.LoadScene("MainScene");
		Driver.Run(0.6f);
		Assert.Equal(-19.4f, Play.Find("ortaAlan").transform.position.x, 3);
		Assert.Equal("No Match Found", Play.Text("warningText"));
		Assert.False(VariableKeeper.Instance.noMatchFounded);
		Driver.Run(2f);
		Assert.Null(Play.Find("warningText"));

		// Returning from a won AI match on arena 2 goes to the finish view after one frame: prize
		// 200, the winner shown, the flag cleared and EndResult stored as -1.
		PlayerPrefs.SetInt("ArenaId", 2);
		VariableKeeper.Instance.isShowingFinishScene = true;
		VariableKeeper.Instance.isAiGame = true;
		VariableKeeper.Instance.winnerId = 0;
		Driver.LoadScene("MainScene");
		Driver.Step();
		Assert.Null(Play.Find("playAsGuestButton"));
		Assert.Equal("200", Play.Text("prizeText"));
		Assert.NotNull(Play.Find("userWinner"));
		Assert.False(VariableKeeper.Instance.isShowingFinishScene);
		Assert.Equal(-1, PlayerPrefs.GetInt("EndResult"));
	}

	[Fact]
	public void NegativeBalanceIsResetToZero()
	{
		play.Start();
		// A negative saved balance is corrected on the next start, both on screen and in prefs.
		PlayerPrefs.SetInt("Coin", -30);
		play.Start();
		Assert.Equal("0", Play.Text("coinText"));
		Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
	}

	[Fact]
	public void OptionsSlideTheBarsAndTheHandleSetsTheVolume()
	{
		play.Start();
		Transform bars = Play.Find("sesBars").transform;
		float closed = bars.position.y;
		Driver.Click("optionsButton");
		Driver.Run(0.3f);
		// One click slides the bars up 1.64 units within 0.3 s; a second click slides them back.
		Assert.Equal(closed + 1.64f, bars.position.y, 3);

		// From the asserted positions, the handle sits at 5.3 for volume 1 and at 4.45 for 0.5, so
		// one full unit spans about 1.7 and a drag of -0.853 gives about 0.5. The exact float
		// compares mean the saved values must come out as these two-decimal numbers.
		Driver.Drag("soundImlec", -0.853f, 0f);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Sound"));
		// This reads the prefs file directly, which holds tab-separated key and value lines, to
		// show the volume is written to disk as soon as it changes.
		Assert.Equal("0.5", File.ReadAllText(play.prefsFile).Split("Sound\t")[1].Split('\n')[0]);

		Driver.Drag("musicImlec", -0.4f, 0f);
		Assert.Equal(0.76f, PlayerPrefs.GetFloat("Music"));

		Driver.Click("optionsButton");
		Driver.Run(0.3f);
		Assert.Equal(closed, bars.position.y, 3);

		// After a restart, the handles and the bar's x scale are placed from the saved volumes.
		play.Start();
		Assert.Equal(4.45f, Play.Find("soundImlec").transform.position.x, 3);
		Assert.Equal(0.5f, Play.Find("soundBar").GetComponent<tk2dSprite>().scale.x, 3);
		Assert.Equal(7.342f, Play.Find("musicImlec").transform.position.x, 3);
	}

	[Fact]
	public void SliderClampsAtBothEnds()
	{
		play.Start();
		Driver.Click("optionsButton");
		Driver.Run(0.3f);
		// Dragging past either end pins the value at 1 or 0 and keeps the handle at the end of the
		// track; at 0 the bar's scale is exactly zero.
		Driver.Drag("soundImlec", 0.6f, 0f);
		Assert.Equal(1f, PlayerPrefs.GetFloat("Sound"));
		Assert.Equal(5.3f, Play.Find("soundImlec").transform.position.x, 3);

		Driver.Drag("soundImlec", -5f, 0f);
		Assert.Equal(0f, PlayerPrefs.GetFloat("Sound"));
		Assert.Equal(0f, Play.Find("soundBar").GetComponent<tk2dSprite>().scale.x);
	}

	[Fact]
	public void TypedNameIsShownAndKept()
	{
		play.Start();
		Driver.Click("textBox");
		// The next launch must show the typed name, so it is saved as PlayerName0 and read back
		// into VariableKeeper.
		Driver.Type("Alice");
		Assert.Equal("Alice", Play.Text("guestNameText"));
		Assert.Equal("Alice", Play.Text("profileText"));

		play.Start();
		Assert.Equal("Alice", Play.Text("guestNameText"));
		Assert.Equal("Alice", VariableKeeper.Instance.playerName0);
	}

	[Fact]
	public void NamesPastTwentyCharactersAreCut()
	{
		play.Start();
		Driver.Click("textBox");
		// Twenty characters fit the profile as typed. Longer names keep the first nineteen and add
		// a dot, so the shown text stays twenty long, while the name field keeps the full text.
		Driver.Type("ABCDEFGHIJKLMNOPQRST");
		Assert.Equal("ABCDEFGHIJKLMNOPQRST", Play.Text("profileText"));

		Driver.Type("ABCDEFGHIJKLMNOPQRSTUVWXY");
		Assert.Equal("ABCDEFGHIJKLMNOPQRS.", Play.Text("profileText"));
		Assert.Equal("ABCDEFGHIJKLMNOPQRSTUVWXY", Play.Text("guestNameText"));

		play.Start();
		Assert.Equal("ABCDEFGHIJKLMNOPQRS.", Play.Text("profileText2"));
	}

	[Fact]
	public void FirstPlayStartsTheFirstGameAgainstTheComputer()
	{
		play.Start();
		// With FirstGame unset, the first play skips the arena panel. It marks FirstGame, sets a
		// fixed computer opponent, arena 1, a bet of 25 and two different team colours, and shows
		// loading before the AI game starts within 1.5 s.
		Driver.Click("playAsGuestButton");
		Assert.Equal(1, PlayerPrefs.GetInt("FirstGame"));
		Assert.Equal("JR.Curliger", Play.Text("oppenentNameText"));
		Assert.Equal(118, PlayerPrefs.GetInt("OpponentPicId"));
		Assert.Equal(1, PlayerPrefs.GetInt("ArenaId"));
		Assert.Equal(25, PlayerPrefs.GetInt("BetAmount"));
		Assert.NotEqual(PlayerPrefs.GetInt("Team0Color"), PlayerPrefs.GetInt("Team1Color"));
		Assert.True(Play.Find("loading").activeSelf);

		Driver.Run(1.5f);
		Assert.True(VariableKeeper.Instance.isAiGame);
	}

	[Fact]
	public void LaterPlayOpensTheArenaPanelAndBackReturns()
	{
		play.Start();
		// Once FirstGame is 1, play slides the panels one step at a time, 19.4 units per step.
		PlayerPrefs.SetInt("FirstGame", 1);
		Transform panels = Play.Find("ortaAlan").transform;
		Driver.Click("playAsGuestButton");
		Driver.Run(0.6f);
		Assert.Equal(-19.4f, panels.position.x, 3);
		Assert.Null(Play.Find("loading"));

		Driver.Click("startButtonAI");
		Driver.Run(0.6f);
		Assert.Equal(-38.8f, panels.position.x, 3);
		Assert.Equal(1, PlayerPrefs.GetInt("AIGame"));
		Assert.Equal("Computer", Play.Text("playa2Name"));
		// The shop button is gone while the second panel is open.
		Assert.Null(Play.Find("shopButton"));

		Driver.Click("backButton");
		Driver.Run(0.6f);
		Assert.Equal(-19.4f, panels.position.x, 3);
		Driver.Click("startButtonPlayer");
		Assert.Equal(0, PlayerPrefs.GetInt("AIGame"));
		Assert.Equal("Player 2", Play.Text("playa2Name"));

		Driver.Click("playButton");
		Assert.True(Play.Find("loading").activeSelf);
	}

	[Fact]
	public void LogoOpensTheSiteAndAddCoinAddsAHundred()
	{
		play.Start();
		// Standard output is swapped only around the click and restored in finally, so a failing
		// click still leaves the console as it was.
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			Driver.Click("quavitraLogo");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("OpenURL http://games.example/", printed.ToString());

		// Each click adds 100: 200 becomes 300, both shown and saved.
		Driver.Click("addCoinButton");
		Assert.Equal("300", Play.Text("coinText"));
		Assert.Equal(300, PlayerPrefs.GetInt("Coin"));
	}
}
