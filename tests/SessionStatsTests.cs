/*
 * Checks that session stats keep a best per difficulty and per stat: a stat is saved only when it
 * beats the stored one, and a difficulty with nothing saved reads as zero.
 */
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SessionStatsTests
{
	[Fact]
	public void BestIsKeptPerDifficultyAndStatOnlyWhenBeaten()
	{
		PlayerPrefs.DeleteAll();
		SessionStats first = new SessionStats();
		first.ShootBall();
		first.ShootBall();
		first.BallIn(GameManager.ShotType.Swish, 5, 0);
		Assert.True(first.SaveBestStats("Easy"));

		// This session scores 2, below the saved 5, so SaveBestStats gives false, yet its 3 shots
		// beat the saved 2 and set the balls-shot record.
		SessionStats worse = new SessionStats();
		worse.ShootBall();
		worse.ShootBall();
		worse.ShootBall();
		worse.BallIn(GameManager.ShotType.Hoop, 2, 1);
		Assert.False(worse.SaveBestStats("Easy"));
		Assert.True(worse.m_ballsShotRecord);

		SessionStats easy = new SessionStats();
		easy.RetrieveStats("Easy");
		Assert.Equal(5, easy.m_score);
		Assert.Equal(3, easy.m_ballsShot);
		Assert.Equal(1, easy.m_shotType[(int)GameManager.ShotType.Swish]);
		SessionStats hard = new SessionStats();
		hard.RetrieveStats("Hard");
		Assert.Equal(0, hard.m_score);
	}
}
