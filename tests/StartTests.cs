/*
 * Checks a fresh boot: default volume 0.75, tips and board URLs loaded, then a fading splash that
 * switches to the menu scene between 11.9 and 12.1 seconds.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashLoadsTheMenuAfterTwelveSeconds()
	{
		Play.Boot();
		Assert.Equal(0.75f, Main.m_FxVolume);
		Assert.Equal(0.75f, AudioListener.volume);
		Assert.NotEmpty(SubMain.mTips.ProTipsList);
		Assert.EndsWith("/Leaderboard.xml", Main.m_LeaderBoard.m_LocalURL);
		Assert.Equal("http://leaderboard.example/api/?", Main.m_LeaderBoard.m_GlobalURL);
		PackedSprite splash = Play.Get<PackedSprite>("Splash");
		Assert.True(Play.Get<AudioSource>("Splash").isPlaying);
		Play.Do("wait 1");
		// Alpha drops 0.4 per second from 2.5; 61/60 counts the boot step plus sixty steps of
		// waiting.
		Assert.Equal(2.5f - 0.4f * 61 / 60, splash.color.a, 3);
		Play.Do("wait 10.9");
		Assert.Equal(0, Host.Scene);
		Play.Do("wait 0.2");
		Assert.Equal(1, Host.Scene);
		Assert.Empty(Host.Errors);
	}
}
