/*
 * Drives the ticket scene through whole rounds with the Play helpers and checks what the game
 * shows: the marker lock, camera fallbacks, shots, scoring and combos, ball modes, the round end
 * with saved bests, and pause, results and exit. Each test starts from Play.Ticket or Play.Locked,
 * which wipe preferences and call Scenes.StartApp, and frames advance in 0.02 s steps, so a timing
 * in a test is only as exact as one step. Find and Panel read the scene's state, telling a flying
 * ball from a held one and naming the panel on show.
 */
using UnityEngine;
using Xunit;

public class TicketTests
{
	/// <summary>
	/// A ball with no parent is in flight, and a held one hangs under the player's attach point.
	/// Returns the first match in scene order, or null when no ball is in that state.
	/// </summary>
	static Ball Find(bool flying)
	{
		foreach (Ball b in UnityEngine.Object.FindSceneObjectsOfType(typeof(Ball)))
		{
			if ((b.transform.parent == null) == flying)
			{
				return b;
			}
		}
		return null;
	}

	/// <summary>
	/// Every panel assertion compares this name of the current panel's GameObject.
	/// </summary>
	static string Panel(Scenes.Ticket t)
	{
		return t.panels.CurrentPanel.gameObject.name;
	}

	/// <summary>
	/// Polls frame by frame through Play.Until, so it is true as soon as the game-over panel shows
	/// and false if the seconds of game time run out first.
	/// </summary>
	static bool Over(Scenes.Ticket t, float seconds)
	{
		return Play.Until(() => Panel(t) == "Game over", seconds);
	}

	[Fact]
	public void G1MarkerSeenShowsWorldThenLocksAndSpawnsPlayer()
	{
		Scenes.Ticket t = Play.Ticket("Medium");
		GameManager g = t.game;
		Assert.Equal("Searching", Panel(t));
		Assert.False(g.m_worldRoot.active);
		t.tracker.LastTracked = t.marker;
		Play.For(0.1f);
		Assert.True(g.m_worldRoot.active);
		Assert.Same(t.ticketFull, g.m_court.renderer.material);
		Assert.True(t.cameraDevice.m_autoFocus);
		// In view for 0.1 + 2 = 2.1 s, which passes the lock time, so the game panel is up; the
		// next 1.1 s lets the court unfold and the player spawn holding a ball.
		Play.For(2f);
		Assert.Equal("In game", Panel(t));
		Play.For(1.1f);
		Assert.True(g.m_court["Unfold"].enabled);
		Player p = Play.Player();
		Assert.True(p.transform.position == g.m_playerSpawn.position);
		Assert.Same(p.m_ballAttachTransform, Find(false).transform.parent);
		Assert.EndsWith("#23 " + Color.white + "RAY", t.playerName.Text);
		Assert.True(g.m_target.position == t.hoop.position);
	}

	[Fact]
	public void LockNeedsOver2sInViewAndHelpComesAfter15sUnseen()
	{
		Scenes.Ticket t = Play.Ticket("Medium");
		t.tracker.LastTracked = t.marker;
		// 1.9 s in view stays under the 2 s a lock needs, so no ball ever spawns.
		Play.For(1.9f);
		t.tracker.LastTracked = null;
		// 14.5 s unseen is not yet enough for help; 0.6 s more takes it to 15.1 s, past the 15 s
		// mark.
		Play.For(14.5f);
		Assert.Equal("Searching", Panel(t));
		Assert.Equal(0, Play.Balls());
		Play.For(0.6f);
		Assert.Equal("Help", Panel(t));
	}

	[Fact]
	public void G2LostMarkerBlendsCameraToNearestFixedView()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		Transform c = t.game.m_arCam.transform;
		// The camera is moved to an off pose before the marker is lost; within 4.2 s it is
		// expected to have blended onto landscape view 1, the view the test takes as nearest.
		c.position = new Vector3(7f, 4f, -3f);
		c.rotation = Quaternion.Euler(15f, -70f, 0f);
		t.tracker.LastTracked = null;
		Play.For(4.2f);
		Assert.True(Vector3.Distance(c.position, t.game.m_fixedCamerasLandscape[1].position) < 0.01f);
	}

	[Fact]
	public void LostMarkerUsesPortraitViewsOnlyAfter2sAndRelocks()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		GameManager g = t.game;
		Transform c = g.m_arCam.transform;
		Input.deviceOrientation = DeviceOrientation.Portrait;
		t.tracker.LastTracked = null;
		// Each loss lasts 1.9 s and the 0.1 s relock between them restarts the count, so the
		// camera has not yet left its place; only the 2.3 s that follow complete the blend to
		// portrait view 0.
		Play.For(1.9f);
		t.tracker.LastTracked = t.marker;
		Play.For(0.1f);
		t.tracker.LastTracked = null;
		Play.For(1.9f);
		Assert.True(c.position == new Vector3(0f, 4f, -9f));
		Play.For(2.3f);
		Assert.True(Vector3.Distance(c.position, g.m_fixedCamerasPortrait[0].position) < 0.01f);
		t.tracker.LastTracked = t.marker;
		Play.For(0.1f);
		c.position = new Vector3(7f, 4f, -3f);
		c.rotation = Quaternion.Euler(15f, -70f, 0f);
		// After relocking, landscape orientation sends the next loss back to the landscape views.
		Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
		t.tracker.LastTracked = null;
		Play.For(4.3f);
		Assert.True(Vector3.Distance(c.position, g.m_fixedCamerasLandscape[1].position) < 0.01f);
	}

	[Fact]
	public void G3ShotStartsRoundThrowsBallAndGivesNextBall()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		Play.Shoot(t, 0.5f);
		// The first shot starts the round, so the clock reads 35 at once.
		Assert.Equal("35", t.time.Text);
		Assert.Equal("In game", Panel(t));
		Play.For(0.2f);
		Assert.Equal(PlayerAnimControler.State.Shoot, Play.Player().m_animationStateMachine.CurrentState);
		Ball b = Find(true);
		Assert.True(b.rigidbody.velocity.z > 1f);
		Assert.Equal("woosh", b.audio.lastPlayed.name);
		// A new ball must be in hand within 2 s, and the shot is counted once.
		Assert.True(Play.Until(() => Find(false) != null, 2f));
		Assert.Equal(1, t.game.m_sessionStats.m_ballsShot);
	}

	[Fact]
	public void RelativeStrengthScoresAtSweetSpotAbsoluteLerpsMinToMax()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		GameManager g = t.game;
		// Strength 0 fires nothing: no shot is counted and the player keeps the ball.
		Play.Shoot(t, 0f);
		Play.For(0.5f);
		Assert.Equal(0, g.m_sessionStats.m_ballsShot);
		Assert.True(Play.Player().HasBall);
		// 0.5 is the relative sweet spot and scores; 0.1 misses, so the total stays at 001.
		Play.Shoot(t, 0.5f);
		Assert.True(Play.Until(() => t.score.Text == "+01", 3f));
		Play.For(1f);
		Play.Shoot(t, 0.1f);
		Assert.True(Play.Until(() => g.m_sessionStats.m_shotType[(int)GameManager.ShotType.Miss] == 1, 5f));
		Assert.Equal("001", t.score.Text);
		Play.For(0.5f);
		Player p = Play.Player();
		// In absolute mode the speed is Lerp(min, max, strength), so 0.25 gives min + 0.25 × (max
		// − min).
		p.m_shotStrengthMode = Player.ShotStrengthMode.Absolute;
		Play.Shoot(t, 0.25f);
		Assert.True(Play.Until(() => Find(true) != null, 1f));
		Assert.Equal(Mathf.Lerp(p.m_minShotSpeed, p.m_maxShotSpeed, 0.25f), Find(true).rigidbody.velocity.magnitude, 3);
	}

	[Fact]
	public void AnimStatesScoreMissOnlyFromIdleHighScoreToldAsShootWindUpPosedAtOnce()
	{
		Play.Locked("Medium");
		PlayerAnimControler a = Play.Player().m_animationStateMachine;
		string told = "", seen = "";
		a.SetStateChangedDelegate(s => told += s + " ");
		foreach (PlayerAnimControler.Event e in new[] { PlayerAnimControler.Event.Score, PlayerAnimControler.Event.StartWindUp, PlayerAnimControler.Event.Miss, PlayerAnimControler.Event.Shoot, PlayerAnimControler.Event.Miss, PlayerAnimControler.Event.HighScore })
		{
			a.SendEvent(e);
			Play.For(0.04f);
			seen += a.CurrentState + " ";
			// StartWindUp and HighScore get no 1.2 s wait, so the state after them is read while
			// it still holds.
			if (e != PlayerAnimControler.Event.StartWindUp && e != PlayerAnimControler.Event.HighScore)
			{
				Play.For(1.2f);
				seen += a.CurrentState + " ";
			}
		}
		// Trace: Score plays and falls back to Idle; StartWindUp gives WindUp, which a Miss does
		// not break; Shoot plays and returns to Idle; a Miss from Idle plays and returns;
		// HighScore shows at once.
		Assert.Equal("Score Idle WindUp WindUp WindUp Shoot Idle Miss Idle HighScore ", seen);
		// The delegate hears Idle after Score and after Miss rather than those states, and hears
		// HighScore as Shoot.
		Assert.Equal("Idle WindUp Shoot Idle Idle Shoot ", told);
		// Setting WindUp poses the wind-up clip at that normalized time within one frame.
		a.WindUp = 0.6f;
		a.SendEvent(PlayerAnimControler.Event.StartWindUp);
		Host.Frame(Play.Step);
		Assert.Equal(0.6f, a.m_animation["Wind up"].normalizedTime, 3);
	}

	[Fact]
	public void G4BasketPaysComboCheersAndCounts()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		Play.Shoot(t, 0.5f);
		// The payoff shows first as +01 with a cheer and counts as a swish; about a second later
		// it folds into the total 001.
		Assert.True(Play.Until(() => t.score.Text == "+01", 3f));
		Assert.Equal("cheer", t.game.m_crowdAudio.audio.lastPlayed.name);
		Assert.Equal(1, t.game.m_sessionStats.m_shotType[(int)GameManager.ShotType.Swish]);
		Play.For(1.1f);
		Assert.Equal("001", t.score.Text);
	}

	[Fact]
	public void ComboRisesInARowAndAMissResetsIt()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		t.slider.Touch(POINTER_INFO.INPUT_EVENT.PRESS);
		string s = "";
		foreach (GameManager.ShotType x in new[] { GameManager.ShotType.Swish, GameManager.ShotType.Hoop, GameManager.ShotType.Bank, GameManager.ShotType.Miss, GameManager.ShotType.Air })
		{
			// Calls the ball callback directly, so no ball is thrown; after each call the payoff
			// shows, and 1.1 s later it has been added to the total.
			GameManager.Instance.BallCallback(x, 0, GameManager.BallMode.Regular);
			s += t.score.Text + " ";
			Play.For(1.1f);
			s += t.score.Text + " " + t.game.m_crowdAudio.audio.clip.name + ", ";
		}
		// Worked: three baskets in a row pay 1, 2 and 3 for totals 1, 3 and 6; the miss pays
		// nothing and resets the combo, so the next basket pays 1 again for 7. The crowd clip
		// follows the combo.
		Assert.Equal("+01 001 crowd loud, +02 003 crowd wild, +03 006 crowd wild, 006 006 crowd calm, +01 007 crowd loud, ", s);
	}

	[Fact]
	public void BallModesIceFireExplodingLast5s()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		GameManager g = t.game;
		Player p = Play.Player();
		t.slider.Touch(POINTER_INFO.INPUT_EVENT.PRESS);
		Color c = t.time.color;
		foreach (GameManager.BallMode m in new[] { GameManager.BallMode.Ice, GameManager.BallMode.Fire, GameManager.BallMode.Exploding })
		{
			g.BallCallback(GameManager.ShotType.Swish, 0, m);
		}
		// Three mode baskets at once leave a single payoff text.
		Assert.Equal(1, g.m_uiTextPayoffTransform.childCount);
		// At 4.8 s every mode still holds: clock frozen at 35 in the freeze colour, crowd at 0.1,
		// player at double speed, hoop at double size. By 5.2 s all are back, and one more second
		// lets the clock run down to 34.
		Play.For(4.8f);
		Assert.Equal("35", t.time.Text);
		Assert.Equal(g.m_freezeTimeTextColor, t.time.color);
		Assert.Equal(0.1f, g.m_crowdAudio.volumeTarget);
		Assert.Equal(0, g.m_uiTextPayoffTransform.childCount);
		Assert.Equal(2f, p.SpeedMultiplier);
		Assert.True(t.hoop.localScale == Vector3.one * 2f);
		Play.For(0.4f);
		Assert.Equal(c, t.time.color);
		Assert.Equal(0.5f, g.m_crowdAudio.volumeTarget);
		Assert.Equal(1f, p.SpeedMultiplier);
		Assert.True(t.hoop.localScale == Vector3.one);
		Play.For(1f);
		Assert.Equal("34", t.time.Text);
	}

	[Fact]
	public void BallModeSequenceWrapsEachBall()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		Play.For(0.1f);
		string s = "";
		// Nine weak shots each use up a ball; after each, the game's current mode and the held
		// ball's mode must agree, and the expected run shows Fire again at the ninth ball.
		for (int i = 0; i < 9; i++)
		{
			Play.Shoot(t, 0.1f);
			Assert.True(Play.Until(() => Find(false) == null, 1f));
			Assert.True(Play.Until(() => Find(false) != null, 3f));
			s += t.game.m_currentBallMode.mode + "=" + Find(false).m_mode + " ";
		}
		Assert.Equal("Regular=Regular Fire=Fire Regular=Regular Ice=Ice Regular=Regular Exploding=Exploding Regular=Regular Regular=Regular Fire=Fire ", s);
	}

	[Fact]
	public void PlatformMovesEveryShotsPerPositionShots()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		string s = "";
		for (int i = 0; i < 7; i++)
		{
			Vector3 at = t.platform.localPosition;
			Play.Shoot(t, 0.1f);
			Assert.True(Play.Until(() => Find(false) == null, 1f));
			Assert.True(Play.Until(() => Find(false) != null, 3f));
			Play.For(1.1f);
			// Worked: "--M--M-" means the platform moves after every third shot, on shots 3 and 6.
			s += (t.platform.localPosition == at ? "-" : "M");
		}
		Assert.Equal("--M--M-", s);
	}

	[Fact]
	public void RoundEndWaitsForBallInFlight()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		GameManager g = t.game;
		Play.Shoot(t, 0.5f);
		// 34.4 s after the first shot a last shot is still thrown before the buzzer; the round
		// stays in game 2 s past the buzzer while that ball flies, and game over comes within 3 s
		// more, with no ball left in flight.
		Play.For(34.4f);
		Play.Shoot(t, 0.1f);
		Assert.True(Play.Until(() => g.audio.lastPlayed == g.m_buzzerSound, 1f));
		Play.For(2f);
		Assert.Equal("In game", Panel(t));
		Assert.NotNull(Find(true));
		Assert.True(Over(t, 3f));
		Assert.Null(Find(true));
	}

	[Fact]
	public void G5RoundEndSavesBestCountsSessionAndCelebrates()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		GameManager g = t.game;
		Play.Shoot(t, 0.5f);
		// At 05 on the clock the tock sound plays; game over follows with the buzzer.
		Assert.True(Play.Until(() => t.time.Text == "05", 40f));
		Assert.Equal("tock", g.audio.lastPlayed.name);
		Assert.True(Over(t, 6f));
		Assert.Equal(g.m_buzzerSound, g.audio.lastPlayed);
		// The one basket is a new best under the difficulty-prefixed key, the session count goes
		// to 1, and the platform moves under the AR camera; 2.1 s later the player is in the
		// HighScore pose with a ball in flight.
		Assert.Equal(1, PlayerPrefs.GetInt("Mediumscore"));
		Assert.Equal(1, PlayerPrefs.GetInt("Sessions"));
		Assert.Same(g.m_arCam.transform, t.platform.parent);
		Play.For(2.1f);
		Assert.Equal(PlayerAnimControler.State.HighScore, Play.Player().m_animationStateMachine.CurrentState);
		Assert.NotNull(Find(true));
	}

	[Fact]
	public void BestsKeptPerDifficultyAndNoCelebrationWithoutNewBest()
	{
		Scenes.Ticket t = Play.Locked("Hard");
		// A stored best of 5 is not beaten by one basket, so it stays; the balls-shot stat is
		// still saved under Hard, nothing is written for Medium, and the platform stays under the
		// world root with no HighScore pose.
		PlayerPrefs.SetInt("Hardscore", 5);
		Play.Shoot(t, 0.5f);
		Assert.True(Over(t, 40f));
		Assert.Equal(5, PlayerPrefs.GetInt("Hardscore"));
		Assert.Equal(1, PlayerPrefs.GetInt("HardballsShot"));
		Assert.False(PlayerPrefs.HasKey("Mediumscore"));
		Assert.Equal(1, PlayerPrefs.GetInt("Sessions"));
		Play.For(2.5f);
		Assert.Same(t.game.m_worldRoot.transform, t.platform.parent);
		Assert.NotEqual(PlayerAnimControler.State.HighScore, Play.Player().m_animationStateMachine.CurrentState);
	}

	[Fact]
	public void ShotTypesComeFromRimAndBackboardContacts()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		GameManager g = t.game;
		Play.For(0.1f);
		t.slider.Touch(POINTER_INFO.INPUT_EVENT.PRESS);
		// Each contact goes once to the held ball and once to the flying one; only one of the two
		// Rim messages is expected to count as a rim hit. A rim touch makes a Hoop, a backboard
		// touch a Bank, and two baskets in a row pay 1 + 2 = 003.
		foreach (string hit in new[] { "Rim", "Backboard" })
		{
			Find(false).gameObject.SendMessage("OnCollisionEnter", new Collision(new GameObject(hit)));
			Play.Shoot(t, 0.5f);
			Assert.True(Play.Until(() => Find(true) != null, 1f));
			Find(true).gameObject.SendMessage("OnCollisionEnter", new Collision(new GameObject(hit)));
			Play.For(3f);
		}
		g.Results();
		Assert.Equal("Results", Panel(t));
		Assert.Equal("1", t.stats.m_shotTypeBindings[(int)GameManager.ShotType.Hoop].spriteText.Text);
		Assert.Equal("1", t.stats.m_shotTypeBindings[(int)GameManager.ShotType.Bank].spriteText.Text);
		Assert.Equal("1", t.stats.m_rimHits.Text);
		Assert.Equal("003", t.stats.m_score.Text);
	}

	[Fact]
	public void G6PauseResumeResultsExit()
	{
		Scenes.Ticket t = Play.Locked("Medium");
		GameManager g = t.game;
		Play.Shoot(t, 0.5f);
		Play.For(2f);
		// Holding P for a few frames pauses with time scale 0, so 2 s of frames leave the clock
		// unchanged; Resume brings back scale 1 and the name label.
		Input.SetKey(KeyCode.P, true);
		Play.For(0.1f);
		Input.SetKey(KeyCode.P, false);
		Assert.Equal("Paused", Panel(t));
		Assert.Equal(0f, Time.timeScale);
		Assert.EndsWith("PAUSED", t.playerName.Text);
		string clock = t.time.Text;
		Play.For(2f);
		Assert.Equal(clock, t.time.Text);
		g.Resume();
		Assert.Equal("In game", Panel(t));
		Assert.Equal(1f, Time.timeScale);
		Assert.EndsWith("RAY", t.playerName.Text);
		// Results show the one basket and one shot; Exit loads the title scene, which should hold
		// exactly one menu manager.
		g.Results();
		Assert.Equal("001", t.stats.m_score.Text);
		Assert.Equal("1", t.stats.m_ballsShot.Text);
		g.Exit();
		Play.For(0.1f);
		Assert.Equal("title", Application.loadedLevelName);
		Assert.Single(UnityEngine.Object.FindSceneObjectsOfType(typeof(MenuManager)));
	}

	[Fact]
	public void PauseKeysWorkWhileSearchingNotWhenInputBlocked()
	{
		Scenes.Ticket t = Play.Ticket("Medium");
		// With input blocked the Menu key does nothing; once unblocked, the key, still held,
		// pauses even before the marker is locked.
		UIManager.instance.blockInput = true;
		Input.SetKey(KeyCode.Menu, true);
		Play.For(0.1f);
		Assert.Equal("Searching", Panel(t));
		UIManager.instance.blockInput = false;
		Play.For(0.1f);
		Assert.Equal("Paused", Panel(t));
		// Exiting from pause must set the time scale back to 1.
		t.game.Exit();
		Play.For(0.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("title", Application.loadedLevelName);
		t = Play.Ticket("Medium");
		// Escape pauses as well.
		Input.SetKey(KeyCode.Escape, true);
		Play.For(0.1f);
		Assert.Equal("Paused", Panel(t));
	}
}
