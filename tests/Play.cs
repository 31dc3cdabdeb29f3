using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, from the splash scene, with a PlayerPrefs file of the
/// test's own; a second Start with the same file is the next run of the program.
/// </summary>
public sealed class Play : IDisposable
{
	public readonly string prefsFile = Path.Combine(Path.GetTempPath(), "puck-test-" + Guid.NewGuid() + ".txt");

	// The tests' matches listen on a port of their own.
	static Play()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		Environment.SetEnvironmentVariable("PUCK_PORT", ((IPEndPoint)free.LocalEndpoint).Port.ToString());
		free.Stop();
	}

	public Play()
	{
		Scenes.Register();
	}

	public void Start(float seconds = 3.5f)
	{
		Driver.Reset(prefsFile);
		Driver.LoadScene("Splash");
		Driver.Run(seconds);
	}

	public static GameObject Find(string path)
	{
		return Driver.Find(path);
	}

	public static string Text(string path)
	{
		return Find(path).GetComponent<tk2dTextMesh>().text;
	}

	/// <summary>
	/// What the services wrote to standard error while run ran.
	/// </summary>
	public static string Logged(Action run)
	{
		TextWriter error = Console.Error;
		StringWriter logged = new StringWriter();
		Console.SetError(logged);
		try
		{
			run();
		}
		finally
		{
			Console.SetError(error);
		}
		return logged.ToString();
	}

	public void Dispose()
	{
		File.Delete(prefsFile);
	}
}
