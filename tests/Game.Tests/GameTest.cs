// Shared set-up: each test gets its own PlayerPrefs file and a host running the same scene and commands as the start.
// The engine is static, so tests run one at a time. The game's requests go through http_proxy to a loopback port where
// a test may start the game server stand-in; without it, the game is a phone whose server is down.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected static readonly int ServerPort;
	protected Host host;
	readonly string prefs = Path.GetTempFileName(), serverData = Path.GetTempFileName();
	WebApplication server;

	static GameTest()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		ServerPort = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ServerPort);
	}

	protected GameTest()
	{
		File.Delete(prefs);
		File.Delete(serverData);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Environment.SetEnvironmentVariable("FB_USER", null);
		Environment.SetEnvironmentVariable("FB_FRIENDS", null);
	}

	// Starts the game (loading screen, then the main menu after 2 s).
	protected Host Start(params string[] args)
	{
		host = new Host(args);
		Run("wait 2.5");
		return host;
	}

	// Runs the commands and returns their printout.
	protected string Run(params string[] commands)
	{
		string output = "";
		foreach (string c in commands)
		{
			host.Execute(c);
			output += host.Output;
		}
		return output;
	}

	// The game server stand-in on the proxy's port, with its own data file.
	protected void StartServer()
	{
		server = GameServerHost.Start("http://127.0.0.1:" + ServerPort, serverData);
	}

	protected void StopServer()
	{
		if (server != null) server.StopAsync().Wait();
		server = null;
	}

	// Main menu → map → the pin's stage info → Play, closing a tutorial if one shows.
	protected string PlayStage(int stage)
	{
		string output = Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonPlay", "wait 1",
			"click selectStageButtons/" + stage + " ScreenStageSelect.ButtonSelectStage", "wait 1",
			"click UI Root/ScreenStageInfo ScreenStageInfo.ButtonPlay", "wait 2");
		if (output.Contains("+ScreenTutorial")) output += Run("click UI Root/ScreenTutorial ScreenTutorial.ButtonOk", "wait 1");
		return output;
	}

	// One throw (one launch used, the next donut comes).
	protected string Throw()
	{
		return Run("drag 418 110 300 60");
	}

	// A throw for each live target, each landing on it; after the last, the victory and the level-completed screen.
	protected string HitAllTargets()
	{
		string output = "";
		Transform[] objects = StageManager.Instance.stageObjectsParent.Cast<Transform>().ToArray();
		for (int i = 0; i < objects.Length; i++)
			if (objects[i].gameObject.activeSelf && objects[i].GetComponent(typeof(ITarget)) != null)
			{
				int k = objects.Take(i).Count(o => o.name == objects[i].name);
				output += Throw() + Run("contact @thrown stageObjectsParent/" + objects[i].name + (k > 0 ? "#" + k : ""));
			}
		return output + Run("wait 6");
	}

	public void Dispose()
	{
		StopServer();
		File.Delete(prefs);
		File.Delete(serverData);
	}
}
