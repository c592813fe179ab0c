using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start as a player does: boots it on a platform, feeds typed lines, steps frames. The
/// game's statics are set back first, as a fresh process would have them.
/// </summary>
static class Play
{
	static readonly WebApplication server = LeaderboardServer.Build(new[] { "--urls", "http://127.0.0.1:0" });

	static Play()
	{
		server.StartAsync().GetAwaiter().GetResult();
		HttpClient.DefaultProxy = new WebProxy(server.Urls.First());
	}

	public static void Boot(string platform = "Web", string data = null)
	{
		Main.m_DidStart = false;
		Main.m_LeaderBoard = null;
		LeaderBoardMgr.last_global_page = LeaderBoardMgr.last_friends_page = LeaderBoardMgr.last_local_rank_start = 0;
		LeaderBoardMgr.m_WebState = LeaderBoardMgr.WebState.Ready;
		LeaderBoardMgr.webLoadFinished = true;
		HatSpawner.state = HatSpawner.GameState.Starting;
		Host.DataPath = data ?? Directory.CreateTempSubdirectory().FullName;
		Program.Boot(platform, 1);
		Host.Step();
	}

	/// <summary>Boots, waits out the splash and clicks Play: the game scene's first frames.</summary>
	public static HatSpawner Game(string platform = "Web", string data = null)
	{
		Boot(platform, data);
		Do("wait 12.1", "click Play", "wait 0.1");
		return Get<HatSpawner>("HatSpawner");
	}

	public static void Do(params string[] lines)
	{
		foreach (string line in lines) Assert.Equal(string.Empty, Program.Do(line));
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }

	public static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
}
