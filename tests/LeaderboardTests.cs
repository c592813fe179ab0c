/*
 * Drives the leaderboard screen end to end against the local test server and temporary data
 * folders, comparing what the game draws with what the server lists or the local XML holds.
 * Helpers either set up state (Add posts scores, Board writes a local file, Round plays until the
 * name-entry prompt) or read it back (Listed queries the server, Rows and Texts read the drawn
 * text meshes, Label reads the state sprite, Read walks XML with TinyXmlReader). Most tests boot
 * through Play, act with typed command lines, then check drawn rows against server or file data,
 * and end by asserting that no errors were logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class LeaderboardTests
{
	/// <summary>
	/// Row colours: Good for ordinary rows and Red for the row holding the score just entered.
	/// </summary>
	static readonly Color Good = new Color(0.4f, 0.9f, 0.7f, 1), Red = new Color(1, 0, 0, 1);

	static XElement Server(string query)
	{
		return XElement.Parse(new HttpClient().GetStringAsync("http://leaderboard.example/api/?" + query).GetAwaiter().GetResult());
	}

	/// <summary>
	/// Formats each server entry as "rank. name score", the same shape Rows builds, so the two
	/// arrays can be compared directly.
	/// </summary>
	static string[] Listed(int page, int per = 10)
	{
		return Server("action=list&page=" + page + "&perpage=" + per).Elements("entry")
			.Select(e => e.Element("rank").Value + ". " + e.Element("name").Value + " " + e.Element("score").Value).ToArray();
	}

	static void Add(string name, int score)
	{
		// The server takes an add only with auth set to the lowercase hex SHA-1 of "add", the
		// name, the score and the fixed salt, joined in that order.
		string auth = Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes("add" + name + score + "YOUR_SCORE_AUTH_SALT")));
		Server("action=add&name=" + name + "&score=" + score + "&auth=" + auth);
	}

	/// <summary>
	/// Names are "n" plus eight hex digits of a new GUID, so runs sharing one server do not
	/// collide.
	/// </summary>
	static string Name() { return "n" + Guid.NewGuid().ToString("N")[..8]; }

	/// <summary>
	/// Writes a local Leaderboard.xml in which player pi has score scores[i] and rank i+1;
	/// Board(500, 300, 100) gives p0 500 rank 1, p1 300 rank 2 and p2 100 rank 3. Returns the
	/// folder to use as the data path.
	/// </summary>
	static string Board(params int[] scores)
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		File.WriteAllText(dir + "/Leaderboard.xml", "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<leaderboard> <startrank>1</startrank>\r\n"
			+ string.Concat(scores.Select((s, i) => "\t<entry>\r\n\t\t<name>p" + i + "</name>\r\n\t\t<score>" + s + "</score>\r\n\t\t<rank>" + (i + 1) + "</rank>\r\n\t</entry>\r\n"))
			+ "<count>" + scores.Length + "</count>\r\n</leaderboard>\r\n");
		return dir;
	}

	static void Open(string platform = "Web", string dir = null)
	{
		Play.Boot(platform, dir);
		// 12.1 seconds clears the splash; the extra 0.05 lets the board load before the test reads
		// it.
		Play.Do("wait 12.1", "click Leaderboard", "wait 0.05");
	}

	/// <summary>
	/// Starts a game with the score already set and the level timer at 0.5, then waits 14 seconds;
	/// the round must end on scene 3 with the name box, an empty text field and the Submit button.
	/// </summary>
	static void Round(string platform, string dir, int score)
	{
		Play.Game(platform, dir).m_Score = score;
		Play.Get<Timer>("LevelTimer").curVal = 0.5f;
		Play.Do("wait 14");
		Assert.Equal(3, Host.Scene);
		Assert.Equal(new[] { "Box Enter your name!", "TextField ", "Button Submit!" }, Host.Gui.Select(g => g.kind + " " + g.text));
	}

	/// <summary>
	/// Each label is followed by a copy with the same text, zero alpha and an offset of (1, -1, 0),
	/// so labels come in pairs. Each row uses three pairs (rank, name, score), so six objects: k =
	/// 0, 2 and 4 pick the visible ones, and the row colour is taken from the rank label.
	/// </summary>
	static (string text, Color color)[] Rows()
	{
		GameObject[] o = Host.Objects.Where(g => g.name == "Text(Clone)" || g.name == "TextLeft(Clone)").ToArray();
		for (int i = 0; i < o.Length; i += 2)
		{
			Assert.Equal(o[i].GetComponent<TextMesh>().text, o[i + 1].GetComponent<TextMesh>().text);
			Assert.Equal(0f, o[i + 1].renderer.material.color.a);
			Assert.Equal(o[i].transform.position + new Vector3(1, -1, 0), o[i + 1].transform.position);
		}
		return Enumerable.Range(0, o.Length / 6).Select(r => (string.Join(" ", new[] { 0, 2, 4 }.Select(k => o[6 * r + k].GetComponent<TextMesh>().text)), o[6 * r].renderer.material.color)).ToArray();
	}

	static string[] Texts() { return Rows().Select(r => r.text).ToArray(); }

	static int Label()
	{
		PackedSprite s = Play.Get<PackedSprite>("State");
		// 0 means Local, 1 Friends and 2 Global, as the Facebook loop below checks against the
		// state enum.
		return Array.IndexOf(s.textureAnimations, s.GetCurAnim());
	}

	/// <summary>
	/// Records "tag=content" for every opening tag and "/tag" for every closing one; when end is
	/// given, reading stops at that element's end.
	/// </summary>
	static List<string> Read(string text, string end = null)
	{
		TinyXmlReader r = new TinyXmlReader(text);
		List<string> seen = new List<string>();
		while (end == null ? r.Read() : r.Read(end)) seen.Add(r.isOpeningTag ? r.tagName + "=" + r.content : "/" + r.tagName);
		return seen;
	}

	[Fact]
	public void GlobalBoardShowsTheServersFirstPageOnWeb()
	{
		Play.Boot();
		Add(Name(), 700);
		Add(Name(), 700);
		// One frame after the click the wait icon must show, and after 0.05 seconds it must be
		// gone.
		Play.Do("wait 12.1", "click Leaderboard");
		Host.Step();
		Assert.NotNull(Play.Find("WaitIcon"));
		Play.Do("wait 0.05");
		Assert.Null(Play.Find("WaitIcon"));
		// Web has no local board, so the state label and both arrows are absent.
		foreach (string name in new[] { "State", "Left_Arrow", "Right_Arrow" }) Assert.Null(Play.Find(name));
		Assert.Equal(Listed(0), Texts());
		Assert.All(Rows(), r => Assert.Equal(Good, r.color));
		Assert.Equal(new Vector3(-220, 100, 1), Host.Objects.Where(g => g.name == "Text(Clone)").ElementAt(4).transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UpAndDownPageTheGlobalAndTheLocalBoard()
	{
		Play.Boot();
		// Eleven added scores guarantee a second page of ten rows exists.
		for (int i = 0; i < 11; i++) Add(Name(), 600);
		Play.Do("wait 12.1", "click Leaderboard", "wait 0.05", "click Down");
		Assert.NotNull(Play.Find("WaitIcon"));
		Play.Do("wait 0.05");
		Assert.Null(Play.Find("WaitIcon"));
		Assert.Equal(1, Main.m_LeaderBoard.curPage);
		Assert.Equal(Listed(1), Texts());
		Play.Do("click Up", "wait 0.05");
		Assert.Equal(0, Main.m_LeaderBoard.curPage);
		Assert.Equal(Listed(0), Texts());
		Assert.Empty(Host.Errors);
		for (int i = 0; i < 9; i++) Add(Name(), 9000);
		Round("Web", null, 9000);
		Play.Do("type Kim", "key Return", "wait 0.05", "click Down", "wait 0.05");
		// Page 1 of ten rows must start at rank 11.
		Assert.StartsWith("11. ", Texts()[0]);
		Assert.Equal(Listed(1), Texts());
		Assert.Empty(Host.Errors);
		// Twelve local scores from 120 down: page 0 holds ten rows and page 1 the last two, p10
		// 110 and p11 109.
		Open("Exe", Board(Enumerable.Range(0, 12).Select(i => 120 - i).ToArray()));
		Assert.Equal(10, Texts().Length);
		Play.Do("click Down");
		Assert.Equal(new[] { "11. p10 110", "12. p11 109" }, Texts());
		Play.Do("click Up");
		Assert.Equal(Enumerable.Range(0, 10).Select(i => (i + 1) + ". p" + i + " " + (120 - i)), Texts());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AScoreEnteredAfterARoundIsSentAndTheReturnedRowsShowItInRed()
	{
		Round("Web", null, 4321);
		string name = Name();
		Play.Do("type " + name);
		Assert.Equal(name, Host.Gui[1].text);
		Play.Do("click Submit!", "wait 0.05");
		Assert.Empty(Host.Gui);
		string[] all = Listed(0, 100000);
		string mine = Assert.Single(all, r => r.EndsWith(". " + name + " 4321"));
		// The fresh board shows ten rows starting five above the new entry: at server index 7 the
		// window covers indexes 2 to 11; at index 3 Math.Max clamps the start to 0.
		Assert.Equal(all.Skip(Math.Max(0, Array.IndexOf(all, mine) - 5)).Take(10), Texts());
		Assert.All(Rows(), r => Assert.Equal(r.text == mine ? Red : Good, r.color));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AnEmptyNameIsDropped()
	{
		// The original file text is kept so the test can prove an empty name leaves the local file
		// byte for byte unchanged.
		string dir = Board(500), file = File.ReadAllText(dir + "/Leaderboard.xml");
		Round("Exe", dir, 800);
		string count = Server("action=list&perpage=100000").Element("count").Value;
		Play.Do("key Return", "wait 0.05");
		Assert.Empty(Host.Gui);
		Assert.False(Main.m_LeaderBoard.haveFreshScore);
		// The server count must not change either, so nothing was posted.
		Assert.Equal(count, Server("action=list&perpage=100000").Element("count").Value);
		Assert.Equal(file, File.ReadAllText(dir + "/Leaderboard.xml"));
		Assert.Equal(new[] { "1. p0 500" }, Texts());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LocalBoardIsSavedInTheDataFolderAndShownAfterARestart()
	{
		string dir = Directory.CreateTempSubdirectory().FullName, name = Name();
		Round("Exe", dir, 250);
		Play.Do("type " + name, "key Return", "wait 0.05");
		Assert.Equal(new[] { ("1. " + name + " 250", Red) }, Rows());
		// An Exe score is written to the local file and also posted to the server, as the next
		// assertion checks.
		Assert.Contains("<name>" + name + "</name>\r\n\t\t<score>250</score>", File.ReadAllText(dir + "/Leaderboard.xml"));
		Assert.Contains(Listed(0, 100000), r => r.EndsWith(". " + name + " 250"));
		Assert.Empty(Host.Errors);
		Open("Exe", dir);
		// After a restart the same row comes back in Good, since no score is fresh any more.
		Assert.Equal(new[] { ("1. " + name + " 250", Good) }, Rows());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ArrowsSwitchTheBoardsAndTheStateLabelShowsWhich()
	{
		string dir = Board(500);
		Open("Exe", dir);
		Add(Name(), 650);
		Assert.Equal(0, Label());
		Assert.Equal(new[] { "1. p0 500" }, Texts());
		Play.Do("click Right_Arrow", "wait 0.05");
		Assert.Equal(2, Label());
		Assert.Equal(Listed(0), Texts());
		Play.Do("click Left_Arrow", "wait 0.05");
		Assert.Equal(0, Label());
		Assert.Equal(new[] { "1. p0 500" }, Texts());
		Assert.Empty(Host.Errors);
		Open("Facebook", dir);
		// On Facebook the arrows cycle through all three boards and wrap at both ends; on Exe only
		// Local and Global (labels 0 and 2) are reached.
		foreach (var (arrow, want) in new[] { ("Right", 1), ("Right", 2), ("Right", 0), ("Left", 2), ("Left", 1), ("Left", 0) })
		{
			Play.Do("click " + arrow + "_Arrow", "wait 0.05");
			Assert.Equal(want, Label());
			Assert.Equal(new[] { "Local", "Friends", "Global" }[want], Main.m_LeaderBoard.state.ToString());
		}
		// Even with this global URL, which carries action=none, one right click from Local still
		// shows the server's first page.
		Main.m_LeaderBoard.m_GlobalURL = "http://leaderboard.example/api/?action=none&";
		Play.Do("click Right_Arrow", "wait 0.05");
		Assert.Equal(Listed(0), Texts());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BackReturnsToTheMenu()
	{
		Open();
		Play.Do("click Back");
		Assert.Equal(1, Host.Scene);
		Assert.NotNull(Play.Find("Leaderboard"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LocalRankingPutsANewScoreAboveTheFirstLowerOneAndTiesBelow()
	{
		string dir = Board(500, 300, 100);
		Open("Exe", dir);
		LeaderBoardMgr board = Main.m_LeaderBoard;
		string[] names = { Name(), Name(), Name(), Name() };
		int[] scores = { 300, 600, 100, 50 };
		for (int i = 0; i < 4; i++)
		{
			board.AddNewScore(scores[i]);
			board.enteredName = names[i];
			board.nameIsEntered = true;
			Play.Do("wait 0.05");
		}
		// Traced from 500, 300, 100: 300 lands below the existing 300, 600 goes to the top, 100
		// lands below the existing 100 and 50 goes last, so a tie always ranks below the older
		// score.
		string[] want = { "1. " + names[1] + " 600", "2. p0 500", "3. p1 300", "4. " + names[0] + " 300", "5. p2 100", "6. " + names[2] + " 100", "7. " + names[3] + " 50" };
		Assert.Equal(want, Texts());
		List<string> file = Read(File.ReadAllText(dir + "/Leaderboard.xml")).Where(t => t.StartsWith("name=") || t.StartsWith("score=") || t.StartsWith("rank=")).ToList();
		// The filtered file tags come in name, score, rank triples; [5..] strips "name=" or
		// "rank=" and [6..] strips "score=".
		Assert.Equal(want, Enumerable.Range(0, 7).Select(i => file[3 * i + 2][5..] + ". " + file[3 * i][5..] + " " + file[3 * i + 1][6..]));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TinyXmlReaderReadsTheShippedDataFiles()
	{
		string tips = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Tips.xml"));
		// Closing tags are dropped and the first two opening tags skipped; the rest must be six
		// Tip, Text, Code triples, eighteen entries.
		List<string> all = Read(tips).Where(t => !t.StartsWith("/")).Skip(2).ToList();
		Assert.Equal(18, all.Count);
		for (int i = 0; i < 18; i += 3)
		{
			Assert.Equal("Tip=", all[i]);
			Assert.Matches("^Text=.+", all[i + 1]);
			Assert.Matches("^Code=.+", all[i + 2]);
		}
		// Reading with end "Tip" stops after the first Tip element.
		Assert.Equal(new[] { "Tip=", "Text=Three hats of a kind on top of the stack drop a bonus.", "/Text", "Code=combo", "/Code" }, Read(tips, "Tip").Skip(2));
		Assert.Equal(new[] { "Version=", "Major=1", "/Major", "Minor=0", "/Minor", "Stage=b", "/Stage", "Rev=3", "/Rev", "/Version" }, Read(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Version.xml"))).Skip(1));
	}
}
