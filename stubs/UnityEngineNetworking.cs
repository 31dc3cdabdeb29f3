// Stand-in for Unity's networking and its matchmaking service (UnityEngine.Networking), a game's
// server: not Unity's. Two peers on this machine's loopback, at the port that PUCK_PORT names
// (7777 by default). The side that creates a match listens on the port; a searching side lists
// what answers there and joins it. A message runs a named method with its arguments on the other
// side's active object of the same type; the server's scene change is followed by the client.
// Connect and disconnect are reported on the main thread, at the end of a frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
	public class MatchInfoSnapshot
	{
		public ulong networkId;
		public string name;
		public int currentSize;
	}

	public static class NetworkManager
	{
		static TcpListener listener;
		static TcpClient peer;
		static StreamWriter writer;
		static string matchName;
		static ulong matchId;
		static readonly ConcurrentQueue<string[]> incoming = new ConcurrentQueue<string[]>();
		static readonly List<string[]> waiting = new List<string[]>();

		public static bool isServer { get; private set; }
		public static bool isConnected { get { return writer != null; } }

		// The server's when a client joins, the client's when the server is gone, and so on.
		public static event Action OnPeerConnect;
		public static event Action OnPeerDisconnect;

		static NetworkManager()
		{
			Driver.AfterUpdate += dt => Pump();
			Driver.OnReset += () => { DestroyMatch(); OnPeerConnect = null; OnPeerDisconnect = null; waiting.Clear(); while (incoming.TryDequeue(out _)) { } };
		}

		static int Port
		{
			get { return int.Parse(Environment.GetEnvironmentVariable("PUCK_PORT") ?? "7777", CultureInfo.InvariantCulture); }
		}

		// The match that listens on the port, if one does and has room.
		public static List<MatchInfoSnapshot> ListMatches()
		{
			List<MatchInfoSnapshot> matches = new List<MatchInfoSnapshot>();
			try
			{
				using (TcpClient client = Connect())
				{
					StreamWriter w = new StreamWriter(client.GetStream()) { AutoFlush = true };
					w.WriteLine("LIST");
					string[] answer = new StreamReader(client.GetStream()).ReadLine()?.Split('\t');
					if (answer != null && answer.Length == 4)
						matches.Add(new MatchInfoSnapshot { networkId = ulong.Parse(answer[1]), name = answer[2], currentSize = int.Parse(answer[3]) });
				}
			}
			catch (Exception e) when (e is SocketException || e is IOException) { }
			return matches;
		}

		static TcpClient Connect()
		{
			TcpClient client = new TcpClient();
			client.Connect(IPAddress.Loopback, Port);
			client.ReceiveTimeout = 1000;
			return client;
		}

		// Listens on the port for one player; false when the port is taken.
		public static bool CreateMatch(string name, out ulong networkId)
		{
			DestroyMatch();
			networkId = 0;
			try
			{
				listener = new TcpListener(IPAddress.Loopback, Port);
				listener.Start();
			}
			catch (SocketException e)
			{
				Debug.LogError("CreateMatch: " + e.Message);
				listener = null;
				return false;
			}
			isServer = true;
			matchName = name;
			matchId = networkId = (ulong)new System.Random().Next(1, int.MaxValue);
			TcpListener serving = listener;
			new Thread(() => Accept(serving)) { IsBackground = true }.Start();
			return true;
		}

		static void Accept(TcpListener serving)
		{
			try
			{
				while (true)
				{
					TcpClient client = serving.AcceptTcpClient();
					client.ReceiveTimeout = 1000;
					try
					{
						StreamReader reader = new StreamReader(client.GetStream());
						StreamWriter w = new StreamWriter(client.GetStream()) { AutoFlush = true };
						string request = reader.ReadLine();
						if (request == "LIST")
						{
							if (peer == null) w.WriteLine("MATCH\t" + matchId + "\t" + matchName + "\t1");
							client.Close();
						}
						else if (request == "JOIN\t" + matchId && peer == null)
						{
							w.WriteLine("OK");
							Attach(client, reader, w);
							incoming.Enqueue(new[] { "CONNECT" });
						}
						else client.Close();
					}
					catch (IOException) { client.Close(); }
				}
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { }
		}

		public static bool JoinMatch(ulong networkId)
		{
			DestroyMatch();
			try
			{
				TcpClient client = Connect();
				StreamReader reader = new StreamReader(client.GetStream());
				StreamWriter w = new StreamWriter(client.GetStream()) { AutoFlush = true };
				w.WriteLine("JOIN\t" + networkId);
				if (reader.ReadLine() != "OK") { client.Close(); return false; }
				isServer = false;
				matchId = networkId;
				Attach(client, reader, w);
				return true;
			}
			catch (Exception e) when (e is SocketException || e is IOException)
			{
				return false;
			}
		}

		static void Attach(TcpClient client, StreamReader reader, StreamWriter w)
		{
			client.ReceiveTimeout = 0;
			peer = client;
			writer = w;
			new Thread(() =>
			{
				try
				{
					string line;
					while ((line = reader.ReadLine()) != null) incoming.Enqueue(line.Split('\t'));
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
				if (peer == client) incoming.Enqueue(new[] { "DISCONNECT" });
			}) { IsBackground = true }.Start();
		}

		// Stops listening and drops the other player, who is told of it.
		public static void DestroyMatch()
		{
			listener?.Stop();
			listener = null;
			TcpClient old = peer;
			peer = null;
			writer = null;
			old?.Close();
			isServer = false;
		}

		public static void ServerChangeScene(string sceneName)
		{
			Write("SCENE", sceneName);
			SceneManager.LoadScene(sceneName);
		}

		// Runs method on the other side's active object of target's type.
		public static void Send(Component target, string method, params object[] args)
		{
			List<string> fields = new List<string> { "MSG", target.GetType().FullName, method };
			foreach (object arg in args) fields.Add(Uri.EscapeDataString(Convert.ToString(arg, CultureInfo.InvariantCulture)));
			Write(fields.ToArray());
		}

		static void Write(params string[] fields)
		{
			try { writer?.WriteLine(string.Join("\t", fields)); }
			catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
		}

		// A message whose object is not in the scene yet waits, in order, for a later frame.
		static void Pump()
		{
			while (incoming.TryDequeue(out string[] message)) waiting.Add(message);
			while (waiting.Count > 0)
			{
				string[] message = waiting[0];
				if (message[0] == "MSG" && !Deliver(message)) return;
				waiting.RemoveAt(0);
				if (message[0] == "CONNECT") OnPeerConnect?.Invoke();
				else if (message[0] == "DISCONNECT") { DestroyMatch(); OnPeerDisconnect?.Invoke(); }
				else if (message[0] == "SCENE") SceneManager.LoadScene(message[1]);
			}
		}

		static bool Deliver(string[] message)
		{
			Type type = null;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				if ((type = assembly.GetType(message[1])) != null) break;
			MonoBehaviour target = type == null ? null : Object.FindObjectOfType(type) as MonoBehaviour;
			if (target == null) return false;
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name != message[2] || parameters.Length != message.Length - 3) continue;
				object[] args = new object[parameters.Length];
				for (int i = 0; i < args.Length; i++)
					args[i] = Convert.ChangeType(Uri.UnescapeDataString(message[i + 3]), parameters[i].ParameterType, CultureInfo.InvariantCulture);
				try { method.Invoke(target, args); }
				catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
				return true;
			}
			return true;
		}
	}
}
