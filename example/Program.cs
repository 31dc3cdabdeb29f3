/*
 * Drives the game from standard input. Main registers the scenes, resets the Driver with a prefs
 * file and loads Splash, then a reader thread queues the input lines. The main thread runs every
 * queued line before it steps a paced frame, so frames advance only while no command waits. Run
 * parses one command, and a false result from a Driver action prints "not found".
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game at its splash scene, runs frames at 60 a second of real time and feeds the
/// commands typed on standard input: click NAME, drag NAME DX DY, type TEXT, wait SECONDS, show
/// and show NAME.
/// </summary>
public static class Program
{
	/// <summary>
	/// nextFrame is the absolute second, on clock, at which the next frame is due.
	/// </summary>
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double nextFrame;

	public static void Main()
	{
		Scenes.Register();
		Driver.Reset(Environment.GetEnvironmentVariable("PUCK_PREFS") ?? "playerprefs.txt");
		Driver.LoadScene("Splash");

		BlockingCollection<string> lines = new BlockingCollection<string>();
		// A background thread does not keep the process alive; CompleteAdding at end of input ends
		// the loop below once the queue drains.
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		while (!lines.IsCompleted)
		{
			string line;
			if (lines.TryTake(out line)) Run(line.Trim());
			else Frame();
		}
	}

	static void Frame()
	{
		Driver.Step();
		nextFrame += Driver.FrameTime;
		// Example: due at 2.0 s with 1.99 s elapsed, it sleeps 0.01 s; after an overrun the target
		// resets to now, so no catch-up frames follow.
		double wait = nextFrame - clock.Elapsed.TotalSeconds;
		if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
		else nextFrame = clock.Elapsed.TotalSeconds;
	}

	static void Run(string line)
	{
		// The rest stays whole, so "type good game" passes "good game".
		string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string rest = words.Length > 1 ? words[1] : string.Empty;
		bool done = true;
		switch (words[0])
		{
			case "click":
				done = Driver.Click(rest);
				break;
			case "drag":
				string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				// Needs exactly three words, else Drag is not called and the line counts as not
				// found.
				done = parts.Length == 3 && Driver.Drag(parts[0], Number(parts[1]), Number(parts[2]));
				break;
			case "type":
				done = Driver.Type(rest);
				break;
			case "wait":
				// With a FrameTime of 1/60, "wait 0.5" runs 30 paced frames; a negative or
				// unparsable time runs none.
				for (int i = (int)Math.Round(Number(rest) / Driver.FrameTime); i > 0; i--) Frame();
				break;
			case "show":
				Console.Write(rest == string.Empty ? ShowTexts() : ShowObject(rest));
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				return;
		}
		if (!done) Console.WriteLine("not found: " + line);
	}

	static float Number(string text)
	{
		float value;
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>
	/// The active scene's name and every active text as "path: text".
	/// </summary>
	public static string ShowTexts()
	{
		StringBuilder text = new StringBuilder("scene: " + Driver.ActiveScene + "\n");
		foreach (GameObject go in Driver.Objects())
		{
			if (!go.activeInHierarchy) continue;
			tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
			Text label = go.GetComponent<Text>();
			if (mesh != null) text.Append(PathOf(go.transform) + ": " + mesh.text + "\n");
			else if (label != null) text.Append(PathOf(go.transform) + ": " + label.text + "\n");
		}
		return text.ToString();
	}

	/// <summary>
	/// The object's active state, position, scale, colour alpha and sprite name.
	/// </summary>
	public static string ShowObject(string path)
	{
		GameObject go = null;
		foreach (GameObject candidate in Driver.Objects())
		{
			// The first match is kept until a later active match replaces it, so the last active
			// match wins, or the first match if none is active.
			if (candidate.name == path || PathOf(candidate.transform).EndsWith("/" + path)) go = candidate.activeInHierarchy || go == null ? candidate : go;
		}
		if (go == null) return "not found: " + path + "\n";
		float alpha = 1f;
		// Alpha stays 1 for objects with neither a tk2dSprite nor a tk2dTextMesh.
		if (go.GetComponent<tk2dSprite>() != null) alpha = go.GetComponent<tk2dSprite>().color.a;
		else if (go.GetComponent<tk2dTextMesh>() != null) alpha = go.GetComponent<tk2dTextMesh>().color.a;
		Vector3 scale = go.GetComponent<tk2dSprite>() != null ? go.GetComponent<tk2dSprite>().scale : go.transform.localScale;
		string sprite = go.GetComponent<tk2dSprite>() != null && go.GetComponent<tk2dSprite>().CurrentSprite.name != string.Empty ? ", sprite " + go.GetComponent<tk2dSprite>().CurrentSprite.name : string.Empty;
		return string.Format(CultureInfo.InvariantCulture, "{0}: active {1}, position {2}, scale {3}, alpha {4:F2}{5}\n", PathOf(go.transform), go.activeInHierarchy, go.transform.position, scale, alpha, sprite);
	}
}
