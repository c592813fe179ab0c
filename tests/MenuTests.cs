/*
 * Checks the main menu and the Help and Options screens it opens, by mouse, touch and keys, plus
 * its animated decorations. Scene numbers identify screens: 1 is the menu, 2 the game, 3 the
 * leaderboard, 4 help, 5 options. Each test boots through Menu, which waits out the splash, and
 * ends by asserting no errors were logged.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static void Menu(string platform = "Web")
	{
		Play.Boot(platform);
		Play.Do("wait 12.1");
		Assert.Equal(1, Host.Scene);
	}

	/// <summary>
	/// A lit button has the pointer in its rect and shows its first animation, paused; an unlit one
	/// shows no animation.
	/// </summary>
	static void Lit(string name, bool lit)
	{
		UIControl b = Play.Get<UIControl>(name);
		Assert.Equal(lit, b.inRect);
		Assert.Same(lit ? b.m_sb.textureAnimations[0] : null, b.m_sb.GetCurAnim());
		Assert.False(b.m_sb.IsAnimating());
	}

	static void StepToFrame(PackedSprite s, int frame)
	{
		// Steps at most 200 frames so a sprite that never reaches the frame fails the assertion
		// instead of hanging.
		for (int i = 0; i < 200 && s.GetCurAnim().GetCurPosition() != frame; i++) Host.Step();
		Assert.Equal(frame, s.GetCurAnim().GetCurPosition());
	}

	/// <summary>
	/// Thumb x and volume follow v = 0.5 + x / 300: x 75 gives 0.75, -150 gives 0 and 150 gives 1.
	/// </summary>
	static void Volume(float x, float v)
	{
		Assert.Equal(x, Play.Find("Thumb").transform.position.x, 3);
		Assert.Equal(v, Main.m_FxVolume, 3);
		Assert.Equal(v, AudioListener.volume, 3);
	}

	[Fact]
	public void MenuButtonsHighlightAndOpenTheirScreensByMouse()
	{
		Menu();
		Play.Do("mouse 480 180");
		Lit("Options", true);
		Play.Do("mouse 100 600");
		Lit("Options", false);
		Play.Do("click Help");
		Assert.Equal(4, Host.Scene);
		Play.Do("key Escape", "click Options");
		Assert.Equal(5, Host.Scene);
		Play.Do("click Back");
		// A fresh score left over from a game must be cleared when the board opens from the menu
		// rather than after a round.
		Main.m_LeaderBoard.AddNewScore(120);
		Play.Do("click Leaderboard", "wait 0.1");
		Assert.Equal(3, Host.Scene);
		Assert.False(Main.m_LeaderBoard.haveFreshScore);
		Assert.False(Main.m_LeaderBoard.enterName);
		Play.Do("click Back", "click Play");
		Assert.Equal(2, Host.Scene);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MenuButtonsOpenTheirScreensByTouch()
	{
		Menu();
		Play.Do("touch began 480 260");
		Assert.Equal(4, Host.Scene);
		Play.Do("key Escape", "touch began 480 180");
		Assert.Equal(5, Host.Scene);
		Play.Do("touch began 100 40");
		Assert.Equal(1, Host.Scene);
		Play.Do("touch began 480 340");
		Assert.Equal(3, Host.Scene);
		Play.Do("touch began 100 40", "touch began 480 420");
		Assert.Equal(2, Host.Scene);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void QuitShowsOnExeOnlyAndEndsTheRun()
	{
		Menu();
		Assert.DoesNotContain(Host.Gui, g => g.text == "Quit");
		Menu("Exe");
		// The Quit button exists only on Exe, at rect (10, 600, 80, 30).
		Assert.Contains(("Button", "Quit", new Rect(10, 600, 80, 30)), Host.Gui);
		Assert.False(Host.Quit);
		Play.Do("click Quit");
		Assert.True(Host.Quit);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void VersionLabelHasABlackShadow()
	{
		Menu();
		TextMesh t1 = Play.Get<TextMesh>("VersionText"), t2 = Play.Get<TextMesh>("VersionShadow");
		Assert.Equal("1.0.b3", t1.text);
		Assert.Equal("1.0.b3", t2.text);
		Assert.Equal(Color.black, t2.renderer.material.color);
		Assert.Equal(new Vector3(380, -300, 0), t1.transform.position);
		Assert.Equal(new Vector3(383, -303, 0), t2.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DecorationsFountainSpinnerMouseHatAndFloatingScore()
	{
		Menu();
		Transform spinner = Play.Find("Spinner").transform, hat = Play.Find("MouseHat").transform;
		HatScoreText score = Play.Get<HatScoreText>("FloatingScore");
		float z = spinner.eulerAngles.z, t = score.m_STime;
		Play.Do("wait 1");
		// Spinner turns 90 degrees per second.
		Assert.Equal(z + 90, spinner.eulerAngles.z, 2);
		Assert.Equal(5, Play.Get<Counter>("IPads").count);
		Assert.Equal(5, Host.Objects.Count(o => o.name == "IPad(Clone)"));
		Assert.Equal(t + 1, score.m_STime, 3);
		// Floating score fades as 1 - 0.2t and rises as 200 + 20t, so it reaches zero alpha at t =
		// 5 and is removed.
		Assert.Equal(1 - 0.2f * score.m_STime, score.m_Alpha, 3);
		Assert.Equal(200 + 20 * score.m_STime, score.transform.position.y, 2);
		Play.Do("mouse 580 100");
		Assert.Equal(25, hat.position.x, 3);
		Play.Do("mouse 4000 100");
		// The hat is clamped to x between -480 and 480.
		Assert.Equal(480, hat.position.x);
		Play.Do("mouse -4000 100");
		Assert.Equal(-480, hat.position.x);
		// Waits until t is 4.9, just before removal; the next 0.2 seconds passes t = 5.
		Play.Do(FormattableString.Invariant($"wait {4.9f - score.m_STime:0.00}"));
		Assert.NotNull(Play.Find("FloatingScore"));
		Play.Do("wait 0.2");
		Assert.Null(Play.Find("FloatingScore"));
		Assert.Equal(5, Play.Get<Counter>("IPads").count);
		Assert.Equal(5, Host.Objects.Count(o => o.name == "IPad(Clone)"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void HelpTintsLabelsNodsTheHeadAndLeavesOnAnyInput()
	{
		Menu();
		Play.Do("click Help", "wait 0.1");
		GameObject[] labels = Host.Objects.Where(o => o.GetComponent<TextMesh>() != null).ToArray();
		Assert.Equal(10, labels.Length);
		Assert.All(labels, l => Assert.Equal(new Color(0.5f, 0.3f, 0.3f, 1), l.renderer.material.color));
		PackedSprite head = Play.Get<PackedSprite>("Lorveza");
		StepToFrame(head, 19);
		Assert.Equal(-300, head.transform.position.x);
		StepToFrame(head, 20);
		// The head shifts 2 units left on frame 20 only.
		Assert.Equal(-302, head.transform.position.x);
		StepToFrame(head, 0);
		Assert.Equal(-300, head.transform.position.x);
		Play.Do("key Escape");
		Assert.Equal(1, Host.Scene);
		Play.Do("click Help");
		Assert.Equal(4, Host.Scene);
		// Any input leaves Help, even a press away from every button.
		Play.Do("press 100 600");
		Assert.Equal(1, Host.Scene);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OptionsVolumeSliderByArrowsMouseAndTouch()
	{
		Menu();
		Play.Do("click Options", "wait 0.02");
		Volume(75, 0.75f);
		Play.Do("click Minus");
		// Each Minus or Plus moves the thumb 15 units, 0.05 of volume.
		Volume(60, 0.7f);
		Play.Do("click Plus", "click Plus");
		Volume(90, 0.8f);
		Play.Do("press Thumb", "move 510 320");
		// Dragging moves the thumb at once, but the volume applies only on release: x 30 sets 0.6
		// after release.
		Volume(30, 0.8f);
		Play.Do("release");
		Volume(30, 0.6f);
		Play.Do("press Thumb", "move 0 320", "release");
		Volume(-150, 0);
		Play.Do("touch began 340 320", "touch moved 430 320");
		// Mid-touch the thumb is at -60, which would mean 0.3, yet volume stays 0 until the touch
		// ends.
		Volume(-60, 0);
		Play.Do("touch moved 960 320", "touch ended 960 320");
		Volume(150, 1);
		Play.Do("click Back");
		Assert.Equal(1, Host.Scene);
		Assert.Empty(Host.Errors);
	}
}
