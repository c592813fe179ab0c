/*
 * Drives whole rounds of the hat-catching game through Play and Host and checks what a player
 * would see and hear: digit sprites, sprite animations, audio flags, object positions and the
 * scene number. Most tests start with Round or Play.Game, advance time with Play.Do waits or
 * single Host.Step frames, and steer Lorveza only by moving the mouse pointer. The helpers find
 * objects in Host.Objects by clone name, and Active keeps only the active ones, so an inactive
 * pooled instance is never read as a live drop. Most tests end by checking that Host.Errors stayed
 * empty.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// Resolved through Play.Find on every read, so Move and the movement test always compare the
	/// pointer against his current x.
	/// </summary>
	static Transform Lorveza { get { return Play.Find("Lorveza").transform; } }

	/// <summary>Menu, Play, and on past the get-ready and level signs until hats fall.</summary>
	static HatSpawner Round()
	{
		HatSpawner spawner = Play.Game();
		// In the first test the waits of 2.5, 2.3, 0.2, 1 and 0.3 seconds add up to this 6.3, the
		// first point at which state reads Hats.
		Play.Do("wait 6.3");
		Assert.Equal(HatSpawner.GameState.Hats, HatSpawner.state);
		return spawner;
	}

	static GameObject[] Active(string name)
	{
		// Instantiated objects carry the "(Clone)" suffix, so an object of the same base name
		// placed in the scene itself is never matched.
		return Host.Objects.Where(o => o.active && o.name == name + "(Clone)").ToArray();
	}

	/// <summary>The digits of that kind in the row at y, read left to right.</summary>
	static string Digits(string name, Func<float, bool> atY)
	{
		// Each digit sprite's current animation is named after the digit it shows, so joining the
		// names in x order reads the number: sprites at x 10 and 30 playing "4" and "0" give "40".
		return string.Concat(Active(name).Where(o => atY(o.transform.position.y)).OrderBy(o => o.transform.position.x)
			.Select(o => o.GetComponent<PackedSprite>().GetCurAnim().name));
	}

	/// <summary>
	/// The running score is the row at y 290, and the bonus test reads the multiplier at y 230, so
	/// Floating takes any other row: the points that pop up for a catch.
	/// </summary>
	static string Score() { return Digits("OrangeDigits", y => y == 290); }

	static string Floating() { return Digits("OrangeDigits", y => y != 290 && y != 230); }

	/// <summary>
	/// Through the AudioSource stub this is true only within clipLength seconds of the last Play,
	/// so each check comes soon after the sound is triggered.
	/// </summary>
	static bool Playing(string name) { return Play.Get<AudioSource>(name).isPlaying; }

	/// <summary>
	/// Invariant formatting keeps a dot as the decimal separator whatever the current culture.
	/// </summary>
	static void Mouse(float x) { Play.Do(FormattableString.Invariant($"mouse {x} 320")); }

	/// <summary>Waits for a fresh drop of that kind at the top of the screen, keeping Lorveza clear of the others.</summary>
	static HatBase Next(string name)
	{
		// 3600 frames is one minute at the fixed 1/60 s step; a kind that never shows up within it
		// fails the test.
		for (int i = 0; i < 3600; i++)
		{
			// Above 370 picks a drop that has only just spawned, not an older one of the same kind
			// lower down.
			GameObject go = Active(name).FirstOrDefault(o => o.transform.position.y > 370);
			if (go != null) return go.GetComponent<HatBase>();
			// Each idle frame still dodges, so no other hat lands on the stack while waiting.
			Move(null);
		}
		throw new Xunit.Sdk.XunitException("no " + name + " dropped");
	}

	/// <summary>Where a hat lands: the top of the stack, or of Lorveza's head.</summary>
	static float Top(HatSpawner spawner)
	{
		HatBase last = spawner.GetLastHat();
		// With nothing stacked the landing height is -160; otherwise it is 20 above the last hat's
		// centre, so a last hat at y -147 gives -127.
		return last == null ? -160 : last.transform.position.y + 20;
	}

	/// <summary>
	/// One frame of a player's mouse: under the hat once it is about to land, else where no other
	/// hat is about to land.
	/// </summary>
	static void Move(HatBase hat)
	{
		float top = Top(Play.Get<HatSpawner>("HatSpawner")), x;
		// Lorveza goes under the hat only once it is within 100 of the landing height; higher up
		// he keeps dodging, so another hat does not land first.
		if (hat != null && hat.transform.position.y < top + 100) x = hat.transform.position.x;
		else
		{
			// near holds the x of every active hat less than 150 above the landing height, hats
			// already on the stack included.
			float[] near = Host.Objects.Where(o => o.active && o.GetComponent<HatBase>() != null && o.transform.position.y < top + 150).Select(o => o.transform.position.x).ToArray();
			// The candidates are x from -480 to 480 in steps of 10 (97 values); the one farthest
			// from its nearest near hat wins, and with no hat near every distance is 1000, so the
			// stable sort keeps the first, -480.
			x = Enumerable.Range(-48, 97).Select(i => i * 10f).OrderBy(i => -near.Select(h => Math.Abs(h - i)).DefaultIfEmpty(1000).Min()).First();
		}
		// Mouse takes a pointer position, so the wanted shift is added to the current pointer:
		// pointer 50, Lorveza at 30 and target 100 give 120.
		Mouse(Host.Pointer.x + x - Lorveza.position.x);
	}

	/// <summary>Gets under the hat, as a player does, until it lands or goes.</summary>
	static void Chase(HatBase hat, Func<bool> done = null)
	{
		// At most 600 frames (10 s); by default it stops when m_CanBeCaught clears, otherwise when
		// done reports true, and always once the hat is deactivated.
		for (int i = 0; i < 600 && hat.gameObject.active && (done == null ? hat.m_CanBeCaught : !done()); i++)
			Move(hat);
	}

	static HatBase Catch(HatSpawner spawner, string name)
	{
		HatBase hat = Next(name);
		Chase(hat);
		// A landing is confirmed by the hat becoming the spawner's last stacked hat, not merely by
		// its no longer being catchable.
		Assert.Same(hat, spawner.GetLastHat());
		return hat;
	}

	[Fact]
	public void RoundShowsTipAndSignsCountsDownThenHandsTheScoreToTheLeaderboard()
	{
		HatSpawner spawner = Play.Game();
		GameObject[] tips = Active("Tip");
		// The two Tip clones show the same non-empty text, one green and one black, the black one
		// at (1, 249).
		Assert.NotEmpty(tips[0].GetComponent<TextMesh>().text);
		Assert.Equal(tips[0].GetComponent<TextMesh>().text, tips[1].GetComponent<TextMesh>().text);
		Assert.Equal(Color.green, tips[0].renderer.material.color);
		Assert.Equal(Color.black, tips[1].renderer.material.color);
		Assert.Equal(new Vector3(1, 249, 0), tips[1].transform.position);
		PackedSprite ready = Active("GetReady").Single().GetComponent<PackedSprite>();
		Assert.True(Playing("IntroAudio"));
		Play.Do("wait 2.5");
		// 2.5 s in, the get-ready sign's alpha reads about 0.5.
		Assert.Equal(0.5f, ready.color.a, 1);
		Play.Do("wait 2.3");
		// The level sign appears between 4.8 and 5.0 s, the same span in which the get-ready sign
		// goes.
		Assert.Empty(Active("LevelSign"));
		Play.Do("wait 0.2");
		Assert.Empty(Active("GetReady"));
		PackedSprite level = Active("LevelSign").Single().GetComponent<PackedSprite>();
		Timer timer = Play.Get<Timer>("LevelTimer");
		Assert.Equal(60, timer.curVal);
		Play.Do("wait 1");
		Assert.Equal(HatSpawner.GameState.Levels, HatSpawner.state);
		// A second after the level sign appears the state is Levels and the sign's alpha has
		// fallen to between 0.03 and 0.25.
		Assert.InRange(level.color.a, 0.03f, 0.25f);
		Play.Do("wait 0.3");
		Assert.Equal(HatSpawner.GameState.Hats, HatSpawner.state);
		Assert.Empty(Active("Tip"));
		Assert.Empty(Active("LevelSign"));
		Play.Do("wait 1");
		Assert.Contains(Host.Objects, o => o.active && o.GetComponent<HatBase>() != null);
		PackedSprite bar = Active("TimerBar").Single().GetComponent<PackedSprite>();
		// The bar maps the seconds left onto a width of 400: 30 s left gives 200.
		Assert.Equal(timer.curVal * 400 / 60, bar.width, 2);
		Assert.Equal("WHITE", bar.GetCurAnim().name);
		Assert.Equal(((int)timer.curVal).ToString(), Digits("LevelDigits", y => y == 290));
		// Waiting curVal − 9.8 seconds leaves about 9.8 s, inside the 9 to 10 window where the bar
		// is red and the alarm plays.
		Play.Do(FormattableString.Invariant($"wait {timer.curVal - 9.8f:0.00}"));
		Assert.InRange(timer.curVal, 9, 10);
		Assert.Equal("RED", bar.GetCurAnim().name);
		Assert.Equal(Color.red, bar.color);
		Assert.True(Playing("AlarmAudio"));
		// curVal + 0.1 runs the timer just past zero, after which hats can no longer be caught.
		Play.Do(FormattableString.Invariant($"wait {timer.curVal + 0.1f:0.00}"));
		Assert.False(spawner.canCatchHats);
		Assert.Equal("0", Digits("LevelDigits", y => y == 290));
		Assert.Single(Active("TimesUp"));
		Assert.True(Playing("TimesUpAudio"));
		// A hat still in the upper half when time runs out; half a second later its alpha reads
		// 0.8.
		HatBase falling = Host.Objects.Where(o => o.active).Select(o => o.GetComponent<HatBase>()).First(h => h != null && h.transform.position.y > 0);
		Play.Do("wait 0.5");
		Assert.Equal(0.8f, falling.m_Sprite.color.a, 1);
		Play.Do("wait 6.3");
		// Scene 2 follows within 6.3 s and scene 3 another 0.3 s later, where the leaderboard
		// holds the round's score and asks for a name.
		Assert.Equal(2, Host.Scene);
		Play.Do("wait 0.3");
		Assert.Equal(3, Host.Scene);
		Assert.True(Main.m_LeaderBoard.haveFreshScore);
		Assert.True(Main.m_LeaderBoard.enterName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LorvezaWalksByMouseKeysAndTouchWithinTheScreen()
	{
		Round();
		PackedSprite sprite = Play.Get<PackedSprite>("Lorveza");
		// Lorveza moves by the same 100 the pointer moves, playing walk and facing CW.
		Mouse(Host.Pointer.x + 100);
		Assert.Equal(100, Lorveza.position.x);
		Assert.Equal("walk", sprite.GetCurAnim().name);
		Assert.Equal(SpriteBase.WINDING_ORDER.CW, sprite.facing);
		Play.Do("wait 0.1");
		Assert.Equal("idle", sprite.GetCurAnim().name);
		Play.Do("axis Horizontal -1", "wait 0.15");
		// Keys move him 4.8 a frame: 0.15 s is 9 frames, so 100 − 43.2 = 56.8.
		Assert.Equal(100 - 9 * 4.8f, Lorveza.position.x, 2);
		Assert.Equal(SpriteBase.WINDING_ORDER.CCW, sprite.facing);
		Assert.Equal("walk", sprite.GetCurAnim().name);
		// Footsteps start only once the walk has gone on a little longer, between 0.15 and 0.17 s.
		Assert.False(Playing("Footsteps"));
		Play.Do("wait 0.02");
		Assert.True(Playing("Footsteps"));
		Play.Do("wait 3");
		// Three seconds of holding left stops him at -480, half the 960-wide screen.
		Assert.Equal(-480, Lorveza.position.x);
		Play.Do("axis Horizontal 0", "touch began 20 100", "touch moved 320 100");
		// Dragging a touch 300 to the right moves him the same 300, from -480 to -180.
		Assert.Equal(-180, Lorveza.position.x);
		Play.Do("touch moved 2000 100", "touch ended 2000 100");
		// A drag far past the edge holds him at 480.
		Assert.Equal(480, Lorveza.position.x);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CaughtHatsStackTiltedRideOnHisHeadAndScoreTheFigureShown()
	{
		HatSpawner spawner = Round();
		HatBase first = Catch(spawner, "PirateHat");
		Assert.Equal(10, spawner.m_Score);
		Assert.Equal("10", Floating());
		Assert.Equal("10", Score());
		Assert.True(Playing("HatCatchAudio"));
		// From the starting multiplier of 1, which makes the first pirate worth 10,
		// IncMultiplier(2) gives 3, so the next pirate scores 30 for 40 in all.
		spawner.IncMultiplier(2);
		HatBase second = Catch(spawner, "PirateHat");
		Assert.Equal(new[] { first, second }, spawner.mCNodes);
		Assert.Equal(40, spawner.m_Score);
		Assert.Equal("30", Floating());
		Assert.Equal("40", Score());
		Mouse(Host.Pointer.x + 50);
		float x = Lorveza.position.x;
		// After a move the stacked hats keep his x, at y -147 and -107, 40 apart.
		Assert.Equal(new Vector2(x, -147), (Vector2)first.transform.position);
		Assert.Equal(new Vector2(x, -107), (Vector2)second.transform.position);
		// The upper hat is tilted between 1 and 15 degrees either way.
		Assert.InRange(Math.Abs(second.transform.eulerAngles.z), 1, 15);
		Assert.Empty(Host.Errors);
	}

	/// <summary>The hat kinds in the order SpawnFallingObject tests their odds bands.</summary>
	static readonly string[] Kinds = { "StrawHat", "Beanie", "TopHat", "PirateHat", "JesterHat", "TonWeight", "Balloon" };

	/// <summary>Each kind's band of the odds table, low then high, by stage.</summary>
	static int[][] Bands(HatSpawner s)
	{
		// Even rows are low bounds and odd rows high bounds, in Kinds order, so kind k's band at
		// stage s runs from bands[2k][s] up to but excluding bands[2k+1][s].
		return new[] { s.multHatOddsL, s.multHatOddsH, s.scoreHatOddsL, s.scoreHatOddsH, s.timeHatOddsL, s.timeHatOddsH,
			s.coinHatOddsL, s.coinHatOddsH, s.jesterHatOddsL, s.jesterHatOddsH, s.tonOddsL, s.tonOddsH, s.ballonOddsL, s.ballonOddsH };
	}

	static void Watch(HatBase hat, float seconds, Action each)
	{
		// Steps up to seconds × 60 frames, calling each after every frame, and stops early once
		// the hat is deactivated.
		for (int i = 0; i < seconds * 60 && hat.gameObject.active; i++)
		{
			Host.Step();
			each();
		}
	}

	[Fact]
	public void HatKindsMoveTheirOwnWayAndDropApartByTheStageOdds()
	{
		HatSpawner spawner = Round();
		int[][] bands = Bands(spawner);
		GameObject[] up = new GameObject[0];
		// oddsTimer counts down and jumps back to 8 when the stage advances; the loop runs through
		// three such jumps.
		float timer = spawner.oddsTimer, lastX = float.NaN;
		int stage = 0, since = 0, dropStage = -1;
		while (stage < 3)
		{
			Host.Step();
			since++;
			if (spawner.oddsTimer > timer)
			{
				Assert.Equal(8, spawner.oddsTimer, 1);
				stage++;
			}
			timer = spawner.oddsTimer;
			GameObject[] top = Host.Objects.Where(o => o.active && o.GetComponent<HatBase>() != null).ToArray();
			// Hat objects that are active now but were not last frame are the fresh drops.
			foreach (GameObject drop in top.Except(up))
			{
				// Consecutive drops land more than 27 apart in x.
				Assert.True(Math.Abs(drop.transform.position.x - lastX) > 27 || float.IsNaN(lastX));
				lastX = drop.transform.position.x;
				int k = Array.IndexOf(Kinds, drop.name.Replace("(Clone)", ""));
				// Drops outside Kinds, such as bonus items, are skipped before since is reset, so
				// they do not disturb the spacing check.
				if (k < 0) continue;
				// A kind may only drop at a stage where its band is not empty.
				Assert.True(bands[2 * k][stage] < bands[2 * k + 1][stage], drop.name + " at stage " + stage);
				// Two drops in one stage come spawnFreq seconds apart within a frame or two: 0.8 s
				// at stage 0 gives 47 to 50 frames.
				if (dropStage == stage) Assert.InRange(since, spawner.spawnFreq[stage] * 60 - 1, spawner.spawnFreq[stage] * 60 + 2);
				dropStage = stage;
				since = 0;
			}
			up = top;
		}
		HatBase jester = Next("JesterHat");
		for (int i = 0; i < 300 && jester.transform.position.y > -100; i++)
			Mouse(Host.Pointer.x + jester.transform.position.x - 100 - Lorveza.position.x);
		Assert.Equal(150, jester.m_XVel);
		HatBase beanie = Next("Beanie");
		float rise = -1000;
		// A beanie's upward speed peaks between 140 and 153 within 3 s.
		Watch(beanie, 3, () => rise = Math.Max(rise, beanie.m_YVel));
		Assert.InRange(rise, 140, 153);
		HatBase pirate = Next("PirateHat");
		float left = 0, right = 0;
		// Within a second a pirate hat moves both left and right at between 100 and 200.
		Watch(pirate, 1, () => { left = Math.Min(left, pirate.m_XVel); right = Math.Max(right, pirate.m_XVel); });
		Assert.InRange(left, -200, -100);
		Assert.InRange(right, 100, 200);
		HatBase straw = Next("StrawHat");
		Assert.Equal(eHatState.SWINGING_DOWN, straw.m_State);
		float swing = straw.m_XVel;
		Watch(straw, 1, () => { });
		// A straw hat starts swinging down, and a second later its x velocity has exactly flipped
		// sign.
		Assert.Equal(-swing, straw.m_XVel);
		Assert.Empty(Host.Errors);
	}

	/// <summary>Drops the bonus item as a combo does, and catches it.</summary>
	static HatBase Bonus(HatSpawner spawner, GameObject fab)
	{
		// Setting bonusFab makes the spawner drop that item next, as a combo does; the combo test
		// shows it cleared one frame later.
		spawner.bonusFab = fab;
		HatBase item = Next(fab.name);
		// The item carries a Flare whose Follower parent is the item itself.
		Assert.Contains(Active("Flare"), f => f.GetComponent<Follower>().m_Parent == item.gameObject);
		Chase(item, () => !item.gameObject.active);
		Assert.False(item.gameObject.active);
		return item;
	}

	[Fact]
	public void SpecialsPopKnockScoreAddTimeAndRaiseTheMultiplier()
	{
		HatSpawner spawner = Round();
		Catch(spawner, "PirateHat");
		HatBase balloon = Next("Balloon");
		Chase(balloon, () => !balloon.gameObject.active);
		Assert.Empty(spawner.mCNodes);
		// The balloon empties the stack while the score goes from 10 to 20, and each of the two
		// pops leaves an explosion or a flare.
		Assert.Equal(20, spawner.m_Score);
		Assert.True(Playing("BalloonAudio") && Playing("ScoreAudio"));
		Assert.Equal(2, Active("Explosion").Length + Active("Flare").Length);

		HatBase hat = Catch(spawner, "PirateHat");
		HatBase ton = Next("TonWeight");
		// The ton is chased until it knocks the stacked hat off, leaving an explosion at that
		// hat's position.
		Chase(ton, () => !hat.gameObject.active);
		Assert.Contains(Active("Explosion"), e => e.transform.position.Equals(hat.transform.position));
		Assert.Contains(Active("DestroyAudio"), a => a.GetComponent<AudioSource>().isPlaying);

		spawner.IncMultiplier(1);
		int score = spawner.m_Score;
		Bonus(spawner, spawner.coinFab);
		// At multiplier 2, after IncMultiplier(1), a coin adds 20.
		Assert.Equal(score + 20, spawner.m_Score);
		Assert.True(Playing("CoinAudio"));
		Timer timer = Play.Get<Timer>("LevelTimer");
		// Adding the time already played makes the check relative: the timer afterwards is left +
		// 10 minus the time played then, i.e. 10 s gained.
		float left = timer.curVal + Host.Frame / 60f;
		Bonus(spawner, spawner.hourGlassFab);
		Assert.Equal(left + 10 - Host.Frame / 60f, timer.curVal, 1);
		Assert.True(Playing("AddTimeAudio"));
		Play.Do("wait 0.2");
		// The level digits grow for a moment and are back at scale 1 within 1.2 s.
		Assert.True(Active("LevelDigits").All(d => d.transform.localScale.x > 1));
		Play.Do("wait 1");
		Assert.True(Active("LevelDigits").All(d => d.transform.localScale.x == 1));
		HatBase bubble = Bonus(spawner, spawner.bubblePrefab);
		Assert.Equal("Bubble1", bubble.m_Sprite.GetCurAnim().name);
		Assert.Equal(3, spawner.m_Multiplier);
		Assert.True(Playing("BonusMultAudio"));
		Play.Do("wait 0.2");
		Assert.Equal("3", Digits("OrangeDigits", y => y == 230));
		Assert.True(Active("OrangeDigits").Single(d => d.transform.position.y == 230).transform.localScale.x > 1);
		spawner.IncMultiplier(2);
		Bonus(spawner, spawner.bubblePrefab);
		// From 3, IncMultiplier(2) gives 5, and a second bubble leaves it at 5.
		Assert.Equal(5, spawner.m_Multiplier);

		HatBase top = Catch(spawner, "PirateHat");
		score = spawner.m_Score;
		HatBase scorer = Next("ScoreItem");
		// The score item is chased until the stack is empty; at multiplier 5 it adds 50 and the
		// top hat is gone.
		Chase(scorer, () => spawner.mCNodes.Count == 0);
		Assert.Equal(score + 50, spawner.m_Score);
		Assert.False(top.gameObject.active);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ThreeOfAKindWithTheJesterWildFlareAndDropTheBonusNext()
	{
		HatSpawner spawner = Round();
		Catch(spawner, "PirateHat");
		Catch(spawner, "PirateHat");
		// Two pirates are no combo yet.
		Assert.Empty(Active("Flare"));
		HatBase jester = Catch(spawner, "JesterHat");
		Assert.True(spawner.mCNodes.All(h => h.m_HasComboed));
		Assert.Same(spawner.coinFab, spawner.bonusFab);
		// The jester counts as a third pirate: all three stacked hats are marked comboed, a coin
		// is queued, and each gets a flare that does not follow in y.
		Assert.Equal(3, Active("Flare").Count(f => !f.GetComponent<Follower>().m_Follow_Y));
		Assert.True(Playing("ComboAudio"));
		// One frame later the coin has dropped and bonusFab is cleared.
		Host.Step();
		GameObject coin = Active("Coin").Single();
		Assert.Null(spawner.bonusFab);
		Play.Do("wait 0.2");
		// Within 0.2 s a flare sits at the coin's x and within 4 of its y.
		Assert.Contains(Active("Flare"), f => f.transform.position.x == coin.transform.position.x && Math.Abs(f.transform.position.y - coin.transform.position.y) < 4);
		Assert.Empty(Host.Errors);
	}

	/// <summary>Catches the lowest falling hats that stack until the stack is n high, or the round ends.</summary>
	static void Stack(HatSpawner spawner, int n)
	{
		// Only these four kinds are chased.
		string[] kinds = { "StrawHat(Clone)", "Beanie(Clone)", "TopHat(Clone)", "PirateHat(Clone)" };
		while (spawner.mCNodes.Count < n && spawner.canCatchHats)
		{
			float top = Top(spawner);
			// Each frame picks the lowest catchable one more than 20 above the landing height;
			// with none, Move gets null and dodges.
			Move(Host.Objects.Where(o => o.active && kinds.Contains(o.name) && o.transform.position.y > top + 20)
				.Select(o => o.GetComponent<HatBase>()).Where(h => h.m_CanBeCaught).OrderBy(h => h.transform.position.y).FirstOrDefault());
		}
	}

	[Fact]
	public void BirdCruisesDivesAtTheStackOverFiveAndFliesHome()
	{
		HatSpawner spawner = Round();
		BirdScript bird = Play.Get<BirdScript>("Bird");
		PackedSprite sprite = Play.Get<PackedSprite>("Bird");
		// The bird starts cruising left at 80, facing CCW.
		Assert.Equal((eBirdState.CRUISING, -80f), (bird.bState, bird.m_XVel));
		Assert.Equal(SpriteBase.WINDING_ORDER.CCW, sprite.facing);
		Assert.Equal("fly", sprite.GetCurAnim().name);
		// Five stacked hats leave it cruising; a sixth sends it diving, angry, the next frame.
		Stack(spawner, 5);
		Assert.Equal(eBirdState.CRUISING, bird.bState);
		Stack(spawner, 6);
		Host.Step();
		Assert.Equal((eBirdState.DIVING, eBirdAttitude.ANGRY), (bird.bState, bird.m_Attitude));
		Assert.True(Playing("CrowAudio"));
		// A stack over 14, as a long round builds: the top hat stands for the rest.
		while (spawner.mCNodes.Count < 15) spawner.mCNodes.Add(spawner.GetLastHat());
		Play.Do("wait 0.04");
		Vector3 to = spawner.GetLastHat().transform.position - bird.transform.position;
		Assert.Equal(eBirdAttitude.SUPER_ANGRY, bird.m_Attitude);
		// Over 14 it turns super angry and heads for the top hat at 200 on each axis, the y
		// velocity also carrying one frame of grav.
		Assert.Equal(Math.Sign(to.x) * 200f, bird.m_XVel);
		Assert.Equal(Math.Sign(to.y) * 200 + bird.grav / 60, bird.m_YVel, 3);
		// Dodging every hat, the loop runs until the bird has brought the stack back to 5.
		for (int i = 0; i < 1200 && spawner.mCNodes.Count > 5; i++) Move(null);
		Assert.Equal(5, spawner.mCNodes.Count);
		Assert.NotEmpty(Active("Explosion"));
		Host.Step();
		// The frame after that it turns home with a normal attitude.
		Assert.Equal((eBirdState.RETREATING, eBirdAttitude.NORMAL), (bird.bState, bird.m_Attitude));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CloudsComeEveryFiveSecondsFromEitherSideAndGoPastTheOther()
	{
		Play.Game();
		Play.Do("wait 4.8");
		Assert.Empty(Active("Cloud"));
		// The first cloud arrives between 4.8 s and 20 frames later, about 5.13 s.
		for (int i = 0; i < 20 && Active("Cloud").Length == 0; i++) Host.Step();
		CloudBase first = Active("Cloud").Single().GetComponent<CloudBase>();
		float side = first.transform.position.x, y = first.transform.position.y;
		Assert.Equal(600, Math.Abs(side));
		Assert.Equal(-Math.Sign(side) * 77, first.m_XVel);
		Assert.InRange(y, 0, 299);
		Assert.False(first.m_Sprite.IsAnimating());
		Play.Do("wait 5");
		CloudBase second = Active("Cloud").Single(c => c != first.gameObject).GetComponent<CloudBase>();
		Assert.True(Math.Abs(second.transform.position.y - y) > 30);
		// Five seconds on, the first cloud has moved 77 × 5 = 385 toward the far side.
		Assert.Equal(side - Math.Sign(side) * 77 * 5, first.transform.position.x, 0);
		// Gone once its left edge, 80 left of its centre, is past 750 on the far side.
		float life = (side > 0 ? 600 + 750 - 80 : 600 + 750 + 80) / 77f;
		// For side 600, life is 1270 / 77 ≈ 16.5 s; 5.1 s have passed, so the cloud still exists
		// just before that and is gone 0.2 s later.
		Play.Do(FormattableString.Invariant($"wait {life - 5.1f:0.00}"));
		Assert.Contains(first.gameObject, Host.Objects);
		Play.Do("wait 0.2");
		Assert.True(first.gameObject == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OddsTableGivesEveryRollAHatAtEveryStage()
	{
		HatSpawner spawner = Play.Game();
		int[][] bands = Bands(spawner);
		for (int stage = 0; stage < 10; stage++)
			for (int r = 1; r <= 100; r++)
				Assert.True(Enumerable.Range(0, Kinds.Length).Any(b => r >= bands[2 * b][stage] && r < bands[2 * b + 1][stage]), "roll " + r + " at stage " + stage);
		Assert.Equal(new[] { 0.8f, 0.7f, 0.6f, 0.5f, 0.5f, 0.4f, 0.4f, 0.3f, 0.3f, 0.2f }, spawner.spawnFreq);
	}

	[Fact]
	public void ComboCheckMatchesThreeOnTopWithTheJesterWild()
	{
		HatSpawner spawner = Play.Game();
		// Host.Objects is not filtered by active here, so hats not yet dropped serve as stack
		// pieces.
		HatBase[] Hats(string name) { return Host.Objects.Where(o => o.name == name + "(Clone)").Select(o => o.GetComponent<HatBase>()).ToArray(); }
		HatBase[] straw = Hats("StrawHat"), beanie = Hats("Beanie"), pirate = Hats("PirateHat"), jester = Hats("JesterHat");
		GameObject Combo(params HatBase[] stack)
		{
			foreach (HatBase h in stack)
			{
				h.m_HasComboed = false;
				// Each hat is reset and given m_go and m_Head so ComboCheck can work on it as on a
				// stacked hat.
				h.m_go = h.gameObject;
				h.m_Head = Play.Find("Lorveza");
			}
			spawner.bonusFab = null;
			spawner.mCNodes.Clear();
			spawner.mCNodes.AddRange(stack);
			spawner.ComboCheck();
			return spawner.bonusFab;
		}
		Assert.Null(Combo(pirate[0], pirate[1]));
		Assert.Null(Combo(pirate[0], beanie[0], pirate[1]));
		Assert.Null(Combo(straw[0], jester[0], beanie[0]));
		Assert.Same(spawner.coinFab, Combo(straw[0], pirate[0], pirate[1], pirate[2]));
		// Only the top three count: the straw hat at the bottom stays unmarked.
		Assert.Equal(new[] { false, true, true, true }, spawner.mCNodes.Select(h => h.m_HasComboed));
		Assert.Same(spawner.coinFab, Combo(pirate[0], pirate[1], jester[0]));
		Assert.Same(spawner.scoreFab, Combo(beanie[0], jester[0], beanie[1]));
		Assert.Same(spawner.bubblePrefab, Combo(straw[0], jester[0], jester[1]));
		// Three jesters give no bonus, yet all three are marked comboed.
		Assert.Null(Combo(jester[0], jester[1], jester[2]));
		Assert.True(spawner.mCNodes.All(h => h.m_HasComboed));
		Assert.Same(spawner.coinFab, Combo(pirate[0], pirate[1], pirate[2]));
		spawner.mCNodes.Add(pirate[3]);
		pirate[3].m_HasComboed = false;
		spawner.bonusFab = null;
		spawner.ComboCheck();
		// A fourth pirate on three already comboed ones gives nothing: comboed hats do not count
		// again.
		Assert.Null(spawner.bonusFab);
	}

	[Fact]
	public void PooledExplosionGoesBackToItsPoolWhenItsAnimationEnds()
	{
		HatSpawner spawner = Play.Game();
		spawner.ExplodeAt(10, 20);
		GameObject boom = Host.Objects.Single(o => o.name == "Explosion(Clone)" && o.active);
		Assert.Equal(10, boom.transform.position.x);
		Play.Do("wait 0.3");
		Assert.True(boom.active);
		Play.Do("wait 0.1");
		// The explosion ends between 0.3 and 0.4 s and is deactivated rather than destroyed.
		Assert.False(boom.active);
		spawner.ExplodeAt(30, 40);
		// The next explosion reuses that same instance, and the pool holds 15 in all.
		Assert.True(boom.active);
		Assert.Equal(15, Host.Objects.Count(o => o.name == "Explosion(Clone)"));
	}
}
