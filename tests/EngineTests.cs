using System.Linq;
using UnityEngine;
using Xunit;

public class EngineTests
{
	[Fact]
	public void InstantiateGivesEachCloneItsOwnPartsAndKeepsOtherReferences()
	{
		HatSpawner spawner = Play.Game();
		GameObject[] tips = Host.Objects.Where(o => o.name == "Tip(Clone)").ToArray();
		Assert.Equal(2, tips.Length);
		Assert.Equal(Color.green, tips[0].renderer.material.color);
		Assert.Equal(Color.black, tips[1].renderer.material.color);
		foreach (GameObject digit in Host.Objects.Where(o => o.name == "OrangeDigits(Clone)"))
			Assert.Same(digit.GetComponent<PackedSprite>(), digit.GetComponent<DigiScript>().sb);
		GameObject straw = Host.Objects.First(o => o.name == "StrawHat(Clone)");
		Assert.Same(spawner.bubblePrefab, straw.GetComponent<HatBase>().bonusFab);
		Assert.DoesNotContain(spawner.bubblePrefab, Host.Objects);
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
		Assert.False(boom.active);
		spawner.ExplodeAt(30, 40);
		Assert.True(boom.active);
		Assert.Equal(15, Host.Objects.Count(o => o.name == "Explosion(Clone)"));
	}

	[Fact]
	public void LoadingASceneKeepsStaticsAndPrefabs()
	{
		Play.Boot();
		LeaderBoardMgr board = Main.m_LeaderBoard;
		Play.Do("wait 12.1", "click Leaderboard", "wait 0.1", "click Back", "wait 0.1");
		Assert.Equal(1, Host.Scene);
		Assert.Same(board, Main.m_LeaderBoard);
		Assert.True(board.webFab);
		Assert.DoesNotContain(board.webFab, Host.Objects);
		Assert.False(board.waitIcon);
		Assert.Empty(Host.Errors);
	}
}
