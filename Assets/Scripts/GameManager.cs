/*
 * Runs a timed basketball shooting session on an AR-tracked target. Update counts how long the
 * tracker's target has been visible. After more than two seconds of sight it unfolds the court,
 * spawns the player from the target's SpawnPlayer, and hooks NextBall, NextPosition and ShotTaken
 * into the player. The first press on the shoot slider starts the session, and each release shoots
 * with the current GameMode's tuning. Each ball reports back through BallCallback, which adds
 * combo-based score and starts its ball mode's power-up. Update runs those power-up timers and the
 * clock, and ends the session only when time is out and no ball is still in flight.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake without a check, so a GameManager that wakes later replaces this
	/// reference.
	/// </summary>
	public static GameManager Instance;

	public TelemetryManager telemetryManagerPrefab;

	public UIPanel searchingPanel;
	public UIPanel helpPanel;
	public UIPanel inGamePanel;
	public UIPanel gameOverPanel;
	public UIPanel resultsPanel;
	public UIPanel pausePanel;
	/// <summary>
	/// The panel that was showing when pause was pressed (in-game or searching); Resume brings it
	/// back.
	/// </summary>
	private UIPanelBase resumePanel;

	public UIPanelManager initialPanelManager;

	public SpriteText scoreText;
	public SpriteText timeText;
	/// <summary>
	/// Captured in Start and restored when an ice freeze runs out.
	/// </summary>
	Color m_timeTextOriginalColor;

	public TrackerBehaviour m_tracker;

	/// <summary>
	/// Taken from the SpawnPlayer on the target at lock time; if that target has none, whatever
	/// value it already held is instantiated.
	/// </summary>
	Player m_playerPrefab;
	Player m_player;

	public Animation m_court;
	public AnimationClip m_unfoldAnimation;

	public MeshRenderer m_cullUnderSide;

	public GameObject m_worldRoot;
	public Transform m_playerSpawn;

	public Transform m_platform;
	public Transform m_cameraPlatformTarget;
	/// <summary>
	/// The platform's parent and local pose, recorded by the first PrepareGame call and put back by
	/// any later call, because the high-score ending reparents the platform under the AR camera.
	/// </summary>
	Transform m_originalPlatformParent;
	Vector3 m_originalPlatformPosition;
	Quaternion m_originalPlatformRotation;

	public float m_positionTransitionDuration;
	public GameObject m_positionTransitionEffect;

	public UISlider m_shootSlider;
	/// <summary>
	/// Makes SetupBallMode play the slider's slide-in animation only once.
	/// </summary>
	bool m_shootSliderShown;

	public PlayerName m_playerName;

	/// <summary>
	/// Seconds the target has been seen without a break, reset to zero on any frame it is not seen.
	/// </summary>
	float targetLockedTime = 0f;
	/// <summary>
	/// Seconds the target has been out of sight; starting at 2.1 makes TargetDropped (&gt; 2) true
	/// before the first tracked frame.
	/// </summary>
	float targetDroppedTime = 2.1f;

	public SessionStats m_sessionStats;
	public SessionStatsDisplay m_statsDisplay;

	/// <summary>
	/// Read from the "SFX" pref, which defaults to 1 (on).
	/// </summary>
	bool m_audioEnabled;

	// Lost lock
	Vector3 m_blendFromPos = Vector3.zero;
	/// <summary>
	/// Camera pose captured when lock is lost; the LostLock blend starts from this pose.
	/// </summary>
	Quaternion m_blendFromRotation = Quaternion.identity;
	public float m_lostCamBlendTime = 2f;
	/// <summary>
	/// Starts at WaitingForFirstLock, the enum's default value, and never returns to it once
	/// Locked.
	/// </summary>
	LockState m_lockState;

	public enum LockState
	{
		WaitingForFirstLock,
		Locked,
		LostLock,
	}

	// Viewpoints
	public Transform[] m_fixedCamerasLandscape;
	/// <summary>
	/// The portrait set is used only when the device reports Portrait; every other orientation uses
	/// the landscape set.
	/// </summary>
	public Transform[] m_fixedCamerasPortrait;
	public Camera m_arCam;
	Transform m_blendToTransform;
	/// <summary>
	/// Seconds left in the lost-lock blend, counted down from m_lostCamBlendTime.
	/// </summary>
	float m_blendTime;

	public Ball ballPrefab;
	public Transform m_target;

	public enum BallMode
	{
		Regular,
		Fire,
		Ice,
		Exploding,
	}

	BallMode m_ballMode;

	[System.Serializable]
	public class BallModeSettings
	{
		public BallMode mode;
		public UIAutoSprite slider;
		public UIAutoSprite knob;
		public UIAutoSprite uiIndicator;
		public Ball ballPrefab;
		public GameObject scoreEffectPrefab;
		public GameObject courtEffectPrefab;
		public GameObject scoreBoardPrefab;
		public UIAutoSprite uiTextPayoff;
		/// <summary>
		/// Lifetime of the payoff text; its shrink starts 0.3 s in and fills the rest, so 1.5 gives
		/// a 1.2 s shrink.
		/// </summary>
		public float uiTextPayoffTime;
		public AudioClip effectAudio;
	}

	public BallModeSettings[] m_ballModeSettings;
	public BallModeSettings m_currentBallMode;

	public Transform m_scoreBoard;
	public Transform m_netScale;
	public Transform m_uiTextPayoffTransform;
	public Transform m_scoreEffectTransform;
	/// <summary>
	/// At most one payoff text exists at a time; another score while it is alive re-punches it
	/// instead of spawning a second one.
	/// </summary>
	UIAutoSprite m_payoffText;

	int m_score;
	/// <summary>
	/// True from StartGame until the clock has hit zero and every ball in flight has reported back.
	/// </summary>
	bool m_inSession;
	bool m_playedBuzzer;
	/// <summary>
	/// Seconds left on the session clock; it does not count down while m_freezeTime is positive.
	/// </summary>
	float m_time;


	[System.Serializable]
	public class GameMode
	{
		public string name;
		public PlayerPosition[] playerPositions;
		public int shotsPerPosition = 3;
		public float sliderRange = 0.25f;
		public float sliderDeadzone = 0.1f;
		public float maxStrengthOffset = 1f;
		public float shotFalloffPower = 1f;
		public BallMode[] modeSequence;
	}

	void Awake()
	{
		// Awake runs before any Start, so other objects can reach Instance from their own Start.
		Instance = this;

		m_audioEnabled = PlayerPrefs.GetInt("SFX", 1) == 1;

		// A telemetry manager is created only when none exists yet and a prefab is assigned.
		if (!TelemetryManager.Instance && telemetryManagerPrefab)
		{
			Instantiate(telemetryManagerPrefab);
		}

		// The world stays hidden until Update first sees the target.
		m_worldRoot.SetActiveRecursively(false);

		m_vibrate = PlayerPrefs.GetInt("Vibrate", 1) == 1;
	}

	void Start ()
	{
		initialPanelManager.BringIn(searchingPanel);

		if (m_shootSlider)
		{
			m_shootSlider.SetValueChangedDelegate(ShootSliderChanged);
			m_shootSlider.SetInputDelegate(ShootSliderInput);
			m_shootSlider.Hide(true);
		}

		// Both colours are stored before any power-up or combo recolours the texts.
		m_timeTextOriginalColor = timeText.color;
		m_scoreColor = scoreText.color;

		string diff = PlayerPrefs.GetString("Difficulty");

		// The last mode whose name matches wins; an empty or unknown pref leaves the serialized
		// currentMode in place.
		foreach (GameMode mode in modes) {
			if (mode.name == diff) {
				currentMode = mode;
			}
		}

		// m_player is still null here, so this call only records or restores the platform pose.
		PrepareGame ();
	}

	void ShootSliderChanged(IUIObject obj)
	{
		UISlider slider = obj as UISlider;

		if (m_player != null)
		{
			m_player.ShootSliderChanged(slider.Value);
		}
	}

	/// <summary>
	/// A press winds up and, if no session is running, starts one, so a session's first shot comes
	/// from that same gesture. A release, tap or drag off the slider shoots only when the slider
	/// value is above zero.
	/// </summary>
	void ShootSliderInput(ref POINTER_INFO ptr)
	{
		if (m_player != null)
		{
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF)
			{
				if (m_shootSlider.Value > 0f) {

					if (m_sessionStats != null)
					{
						m_sessionStats.ShootBall();
					}

					// While the fire power-up is on, the offset is divided by
					// m_speedAccuracyMultiplier, e.g. 1 / 2 = 0.5.
					float offset = currentMode.maxStrengthOffset;

					if (m_speedMultiplierOn)
					{
						offset /= m_speedAccuracyMultiplier;
					}

					m_player.Shoot(m_shootSlider.Value, currentMode.sliderRange, currentMode.sliderDeadzone, currentPosition.sweetSpot, offset, currentMode.shotFalloffPower, false);
				}
			}
			else if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			{
				m_player.WindUp();

				if (!m_inSession)
				{
					StartGame();
				}
			}
		}
	}

	/// <summary>
	/// The player calls this to ask for another ball. It applies the mode at the current index and
	/// then advances it, so a sequence of length 3 runs 0, 1, 2, 0. StartGame applies index 0
	/// without advancing, so mode 0 is applied again on the first call. After the session clock
	/// runs out it returns false.
	/// </summary>
	public bool NextBall()
	{
		if (!m_inSession || m_time > 0f)
		{
			SetupBallMode();
			m_ballModeIndex++;
			m_ballModeIndex %= currentMode.modeSequence.Length;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each shot raises m_activeBalls and each BallCallback lowers it; the session can end only
	/// when it is back to zero.
	/// </summary>
	public void ShotTaken()
	{
		if (m_audioEnabled)
		{
			Invoke("PlayGrunt", 0.3f);
		}

		m_activeBalls++;
	}

	public void PlayGrunt()
	{
		// The int overload of Random.Range excludes its upper bound, so any clip in m_grunts can
		// be picked.
		m_player.audio.PlayOneShot(m_grunts[Random.Range(0, m_grunts.Length)]);
	}

	/// <summary>
	/// Clears score, clock, freeze and both power-ups, so nothing from an earlier session carries
	/// over.
	/// </summary>
	public void StartGame()
	{
		m_score = 0;
		m_time = gameTime;
		m_freezeTime = 0f;
		m_speedMultiplierTime = 0f;
		m_speedMultiplierOn = false;
		m_player.SpeedMultiplier = 1f;
		m_netScaleTime = 0f;
		m_netScaleOn = false;
		m_netScale.localScale = Vector3.one;

		m_inSession = true;
		m_playedBuzzer = false;

		// int.MaxValue makes the next UpdateTimeText write the text whatever the clock shows.
		m_lastSetTime = int.MaxValue;
		m_combo = 1;

		m_crowdAudio.SetDesiredExcitement(m_combo - 1);

		UpdateScoreText();
		UpdateTimeText();

		m_sessionStats = new SessionStats();

		initialPanelManager.BringIn(inGamePanel);

		m_ballModeIndex = 0;
		SetupBallMode();
	}

	/// <summary>
	/// The first call records the platform's parent and local pose; any later call puts those back.
	/// </summary>
	void PrepareGame()
	{
		if (m_originalPlatformParent)
		{
			m_platform.transform.parent = m_originalPlatformParent;
			m_platform.transform.localPosition = m_originalPlatformPosition;
			m_platform.transform.localRotation = m_originalPlatformRotation;
		}
		else
		{
			m_originalPlatformParent = m_platform.transform.parent;
			m_originalPlatformPosition = m_platform.transform.localPosition;
			m_originalPlatformRotation = m_platform.transform.localRotation;
		}

		// Ball mode and name are set only when a player already exists.
		if (m_player)
		{
			m_ballModeIndex = 0;
			SetupBallMode();

			m_playerName.Set(m_player);
		}
	}

	/// <summary>
	/// D3 pads the score to three digits, e.g. 7 becomes "007". BallCallback also calls this one
	/// second after a score, to replace the combo text.
	/// </summary>
	void UpdateScoreText()
	{
		scoreText.SetColor(m_scoreColor);
		scoreText.Text = m_score.ToString("D3");

		if (m_score > 0)
		{
			PunchScale.Do(scoreText.gameObject, Vector3.one, new Vector3(1.5f, 1.5f, 1.5f), 0.6f, 0f, null, null);
		}
	}

	/// <summary>
	/// The text changes only when the clock's ceiling drops below the last value written, so it
	/// updates at most once per whole second. In the last five seconds each change also punches the
	/// text and plays a tick, e.g. second 5 with three tick clips plays index 5 % 3 = 2.
	/// </summary>
	void UpdateTimeText()
	{
		int timeInt = (int) Mathf.Ceil(m_time);

		if (timeInt < m_lastSetTime)
		{
			timeText.Text = m_time.ToString("00");
			m_lastSetTime = timeInt;

			if (m_lastSetTime <= 5)
			{
				if (timeInt > 0 && m_tickSounds.Length > 0 && m_audioEnabled)
				{
					audio.PlayOneShot(m_tickSounds[timeInt % m_tickSounds.Length]);
				}

				PunchScale.Do(timeText.gameObject, Vector3.one, new Vector3(1.5f, 1.5f, 1.5f), 0.6f, 0f, null, null);
			}
		}
	}

	public Color m_comboColor;

	/// <summary>
	/// Shows the combo just paid, e.g. "+03", in the combo colour until UpdateScoreText runs one
	/// second later.
	/// </summary>
	void UpdateMultiplierText()
	{
		scoreText.SetColor(m_comboColor);
		scoreText.Text = "+" + m_combo.ToString("00");
	}

	/// <summary>
	/// Every type except Miss pays the current combo.
	/// </summary>
	public enum ShotType
	{
		Air,
		Miss,
		Hoop,
		Bank,
		Swish
	}

	/// <summary>
	/// Starts at 1, goes up by one after each scoring ball in a session and drops back to 1 on a
	/// miss; crowd excitement is set to combo − 1.
	/// </summary>
	int m_combo = 1;
	public CrowdAudio m_crowdAudio;

	public AudioClip[] m_grunts;
	public AudioClip m_buzzerSound;
	public AudioClip[] m_tickSounds;

	bool m_vibrate;

	/// <summary>
	/// Example: with combo 3, a Swish adds 3 to the score, shows "+03" and raises the combo to 4.
	/// The mode argument is the mode the ball was shot in, which can differ from the current one.
	/// </summary>
	public void BallCallback(ShotType type, int rimHits, BallMode mode)
	{
		m_activeBalls--;

		// Payoff
		int payoff = 0;

		switch (type)
		{
			case ShotType.Air:
				payoff = m_combo;
				break;
			case ShotType.Swish:
				payoff = m_combo;
				break;
			case ShotType.Miss:
				break;
			case ShotType.Hoop:
				payoff = m_combo;
				break;
			case ShotType.Bank:
				payoff = m_combo;
				break;
		}

		if (m_inSession)
		{
			if (m_sessionStats != null)
			{
				m_sessionStats.BallIn(type, payoff, rimHits);
			}

			if (payoff > 0)
			{
				m_score += payoff;
				UpdateMultiplierText();
				m_player.Score();
				m_combo++;
				
				Invoke("UpdateScoreText", 1f);

				// Ice adds 5 s of clock freeze only while time remains. Fire stacks, adding 5 s
				// per score. Exploding resets its timer to 5 s and doubles the net scale.
				switch (mode)
				{
					case BallMode.Ice:
						timeText.SetColor(m_freezeTimeTextColor);
						if (m_time > 0f)
						{
							m_freezeTime += 5f;
						}
						m_crowdAudio.volumeTarget = 0.1f;
						break;
					case BallMode.Fire:
						m_player.SpeedMultiplier = 2f;
						m_speedMultiplierTime += 5f;
						m_speedMultiplierOn = true;
						if (m_vibrate)
						{
							iPhoneUtils.Vibrate();
						}
						break;
					case BallMode.Exploding:
						m_netScale.localScale = new Vector3(2f, 2f, 2f);
						m_netScaleTime = 5f;
						m_netScaleOn = true;
						if (m_vibrate)
						{
							iPhoneUtils.Vibrate();
						}
						break;
				}
			}
			else
			{
				// Any non-paying ball in a session resets the combo and the crowd excitement, and
				// plays an "oh" about a third of the time.
				m_player.Miss();
				if (m_combo != 1)
				{
					m_combo = 1;
				}

				m_crowdAudio.SetDesiredExcitement(m_combo - 1);

				if (Random.value < 0.33f)
				{
					m_crowdAudio.PlayOh();
				}
			}
		}

		// Crowd sound
		if (payoff > 0)
		{
			// This block runs even outside a session, so balls that land after time is up still
			// cheer and spawn effects; only the payoff text is limited to the session.
			m_crowdAudio.SetDesiredExcitement(m_combo - 1);
			m_crowdAudio.PlayCheer();

			foreach (BallModeSettings settings in m_ballModeSettings)
			{
				if (settings.mode == mode)
				{
					if (settings.scoreEffectPrefab != null)
					{
						Instantiate(settings.scoreEffectPrefab, m_scoreEffectTransform.position, Quaternion.identity);
					}

					if (settings.courtEffectPrefab != null)
					{
						Instantiate(settings.courtEffectPrefab, settings.courtEffectPrefab.transform.position, settings.courtEffectPrefab.transform.rotation);
					}

					if (settings.scoreBoardPrefab != null)
					{
						Instantiate(settings.scoreBoardPrefab, settings.scoreBoardPrefab.transform.position, settings.scoreBoardPrefab.transform.rotation);
					}

					if (m_inSession && settings.uiTextPayoff != null)
					{
						// The new text destroys itself after uiTextPayoffTime, so once it is gone
						// the next score creates a fresh one.
						if (m_payoffText)
						{
							PunchScale.Do(m_payoffText.gameObject, new Vector3(0.3f, 0.3f, 0.3f), 0.6f, 0f, null, null);
						}
						else
						{
							m_payoffText = Instantiate(settings.uiTextPayoff) as UIAutoSprite;
							m_payoffText.transform.parent = m_uiTextPayoffTransform;
							m_payoffText.transform.localPosition = settings.uiTextPayoff.transform.localPosition;
							m_payoffText.transform.localRotation = settings.uiTextPayoff.transform.localRotation;
							m_payoffText.transform.localScale = settings.uiTextPayoff.transform.localScale;

							PunchScale.Do(m_payoffText.gameObject, new Vector3(0.3f, 0.3f, 0.3f), 0.6f, 0f, null, null);
							AnimateScale.Do(m_payoffText.gameObject, EZAnimation.ANIM_MODE.By, Vector3.zero, EZAnimation.expOut, 0.3f, settings.uiTextPayoffTime - 0.3f, null, null);
							Destroy(m_payoffText.gameObject, settings.uiTextPayoffTime);
						}
					}

					if (settings.effectAudio && m_audioEnabled)
					{
						audio.PlayOneShot(settings.effectAudio);
					}
					break;
				}
			}
		}

	}

	public float m_speedAccuracyMultiplier = 2f;

	bool TargetLocked()
	{
		// True once the target has been visible for more than 2 s without a break.
		return targetLockedTime > 2f;
	}
	bool TargetDropped()
	{
		return targetDroppedTime > 2f;
	}

	public float gameTime = 35f;

	public float GetLockedPercentage()
	{
		// Goes from 0 to 1 over the first 2 s of sight (1 s gives 0.5) and keeps rising past 1
		// after that.
		return targetLockedTime / 2f;
	}

	public bool IsTargetVisible()
	{
		if (m_tracker != null)
		{
			return m_tracker.LastTracked != null;
		}
		return false;
	}

	// Used to handle lost lock logic (snap to current device transform if it's near one of the fixed points, otherwise stick around for a few seconds)
	bool TargetHeld()
	{
		// On any frame the target is visible, targetDroppedTime is zero, so this is true at once
		// without waiting for a fresh two-second lock.
		return TargetLocked() || !TargetDropped();
	}

	/// <summary>
	/// Invoked one second after lock. The underside culler is switched off 4 s later, and ball mode
	/// setup runs at 3 s.
	/// </summary>
	void PlayCourtAnim()
	{
		m_court.Play(m_unfoldAnimation.name);
		m_court[m_unfoldAnimation.name].speed = 1f;
		Invoke("DisableCullUnderside", 4f);
		Invoke("SetupBallMode", 3f);
	}

	void DisableCullUnderside()
	{
		m_cullUnderSide.enabled = false;
	}

	public void FixedUpdate()
	{
		// FixedUpdate does not run while Time.timeScale is 0, so holding the key does not
		// re-trigger the pause once paused. Pausing works only from the in-game or searching
		// panel.
		if (Input.GetKey(KeyCode.P) || Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
		{
			if (!UIManager.instance.blockInput)
			{
				if (initialPanelManager.CurrentPanel == inGamePanel || initialPanelManager.CurrentPanel == searchingPanel)
				{
					resumePanel = initialPanelManager.CurrentPanel;

					m_playerName.SetStatus("PAUSED");
					Time.timeScale = 0f;
					initialPanelManager.BringIn(pausePanel);
				}
			}
		}
	}

	public void Resume()
	{
		// The time scale is put back before the stored panel is shown again.
		Time.timeScale = 1f;
		initialPanelManager.BringIn(resumePanel);

		m_playerName.Set(m_player);
	}

	void Update()
	{
		// The two counters are exclusive: seeing the target zeroes the dropped time, and losing it
		// zeroes the locked time.
		if (m_tracker)
		{
			if (IsTargetVisible())
			{
				targetLockedTime += Time.deltaTime;
				targetDroppedTime = 0f;
			}
			else
			{
				targetLockedTime = 0f;
				targetDroppedTime += Time.deltaTime;
			}
		}

		switch (m_lockState)
		{
			case LockState.WaitingForFirstLock:
				// The world is shown on the first frame the target is seen, and the court takes
				// the target's ticket material.
				if (!m_worldRoot.active && IsTargetVisible())
				{
					SpawnPlayer spawn = m_tracker.LastTracked.gameObject.GetComponent(typeof(SpawnPlayer)) as SpawnPlayer;

					CameraDeviceBehaviour autoFocus = m_arCam.gameObject.GetComponent(typeof(CameraDeviceBehaviour)) as CameraDeviceBehaviour;

					if (autoFocus)
					{
						autoFocus.StartAutoFocus();
					}

					if (spawn != null)
					{
						m_court.gameObject.renderer.material = spawn.m_ticketFull;
					}

					m_worldRoot.SetActiveRecursively(true);
				}

				// Setting m_lockState to Locked at the end of this block makes the spawn run only
				// once.
				if (TargetLocked())
				{
					if (initialPanelManager.CurrentPanel == searchingPanel)
					{
						initialPanelManager.BringIn(inGamePanel);
					}

					Invoke("PlayCourtAnim", 1f);

					if (m_tracker.LastTracked != null)
					{
						SpawnPlayer spawn = m_tracker.LastTracked.gameObject.GetComponent(typeof(SpawnPlayer)) as SpawnPlayer;

						if (spawn != null)
						{
							m_playerPrefab = spawn.m_player;
						}
					}

					m_player = Instantiate(m_playerPrefab, m_playerSpawn.position, m_playerSpawn.rotation) as Player;

					
	
					// After parenting, the spawn's local pose and the prefab's scale are copied,
					// so the player sits at the spawn inside that parent.
					m_player.transform.parent = m_playerSpawn.parent;
					m_player.transform.localScale = m_playerPrefab.transform.localScale;
					m_player.transform.localPosition = m_playerSpawn.localPosition;
					m_player.transform.localRotation = m_playerSpawn.localRotation;
	
					m_player.Target = m_target;
					m_player.ShootSlider = m_shootSlider;
					m_player.BallPrefab = ballPrefab;

					m_player.SpawnBall();

					m_player.SetNextBallCallback(NextBall);
					m_player.SetNextPositionCallback(NextPosition);
					m_player.SetShotTakenCallback(ShotTaken);
					
					m_playerName.Set(m_player);

					// The first GameMode position is always used first.
					currentPosition = currentMode.playerPositions[0];
					m_shotsUntilNextPosition = currentMode.shotsPerPosition;

					m_lockState = LockState.Locked;
				}
			
				// Shows help once the target has been out of sight for more than 15 s and is not
				// visible this frame.
				if (targetDroppedTime > 15f && targetLockedTime == 0f)
				{
					initialPanelManager.BringIn(helpPanel);
				}
				break;
			case LockState.Locked:
				// With an empty camera array FindClosestCamera returns null and no blend is set
				// up, but the state still becomes LostLock.
				if (TargetDropped())
				{
					Transform cameraCurrent = m_arCam.transform;
					Transform[] camerasToCheck = (Input.deviceOrientation == DeviceOrientation.Portrait) ? m_fixedCamerasPortrait : m_fixedCamerasLandscape;
					Transform closest = FindClosestCamera(camerasToCheck, cameraCurrent);

					if (closest != null)
					{
						m_blendFromPos = cameraCurrent.position;
						m_blendFromRotation = cameraCurrent.rotation;
						m_blendToTransform = closest;
						m_blendTime = m_lostCamBlendTime;
					}

			m_lockState = LockState.LostLock;
				}
				break;
			case LockState.LostLock:
				if (m_blendTime > 0f && m_blendToTransform != null)
				{
					// The weight falls from 1 to 0, so the camera starts at the captured pose and
					// ends on the fixed camera; with a 2 s blend and 1.5 s left it is 25% of the
					// way.
					m_arCam.transform.position = Vector3.Lerp(m_blendToTransform.position, m_blendFromPos, m_blendTime / m_lostCamBlendTime);
					m_arCam.transform.rotation = Quaternion.Slerp(m_blendToTransform.rotation, m_blendFromRotation, m_blendTime / m_lostCamBlendTime);

			m_blendTime -= Time.deltaTime;
				}
				// As soon as the target is seen again, the blend stops and the camera goes back to
				// tracking.
				if (TargetHeld())
				{
					m_blendToTransform = null;
					m_blendTime = 0f;
					m_lockState = LockState.Locked;
				}
				break;
		}

		if (m_inSession)
		{
			// Deal with timers
			if (m_speedMultiplierOn)
			{
				// A timer ends on the frame its remaining time is less than that frame's delta.
				if (m_speedMultiplierTime < Time.deltaTime)
				{
					m_player.SpeedMultiplier = 1f;
					m_speedMultiplierOn = false;
				}
				else
				{
					m_speedMultiplierTime -= Time.deltaTime;
				}
			}

			if (m_netScaleOn)
			{
				if (m_netScaleTime < Time.deltaTime)
				{
					m_netScale.localScale = Vector3.one;
					m_netScaleOn = false;
				}
				else
				{
					m_netScaleTime -= Time.deltaTime;
				}
			}

			// While frozen the clock neither counts down nor times out; when the freeze ends, the
			// colour and crowd volume go back.
			if (m_freezeTime > 0f)
			{
				m_freezeTime -= Time.deltaTime;
				if (m_freezeTime <= 0f)
				{
					timeText.SetColor(m_timeTextOriginalColor);
					m_crowdAudio.volumeTarget = 0.5f;
				}
			}
			else if (m_time < Time.deltaTime)
			{
				m_time = 0f;

				if (!m_playedBuzzer && m_audioEnabled)
				{
					audio.PlayOneShot(m_buzzerSound);
					m_playedBuzzer = true;
				}

				// The session waits for balls still in the air, so their scores count after the
				// buzzer.
				if (m_activeBalls == 0)
				{
					m_inSession = false;

					if (m_payoffText)
					{
						Destroy(m_payoffText.gameObject);
					}

					initialPanelManager.BringIn(gameOverPanel);

					
					// SaveBestStats' result chooses between the high-score and normal ending.
					bool highScore = m_sessionStats.SaveBestStats(currentMode.name);
					TelemetryManager.Instance.AddSession();
					
					if (highScore)
					{
						// A high score applies sequence entry 1 instead of 0 and flies the
						// platform over 2 s to m_cameraPlatformTarget under the AR camera.
						m_ballModeIndex = 1;
						m_player.HighScore();
						m_platform.transform.parent = m_arCam.transform;
						AnimatePosition.Do(m_platform.gameObject, EZAnimation.ANIM_MODE.FromTo, m_platform.transform.localPosition, m_cameraPlatformTarget.localPosition, EZAnimation.expInOut, 2f, 0f, null, null);
						AnimateRotation.Do(m_platform.gameObject, EZAnimation.ANIM_MODE.FromTo, m_platform.transform.localEulerAngles, m_cameraPlatformTarget.localEulerAngles, EZAnimation.expInOut, 2f, 0f, null, null);
					}
					else
					{
						m_ballModeIndex = 0;
					}

					SetupBallMode();
				}
			}
			else
			{
				m_time -= Time.deltaTime;
			}

			UpdateTimeText();
		}

	}

	/// <summary>
	/// Each distance is divided by (dot + 2) when the two cameras face roughly the same way, e.g. 3
	/// with dot 1 becomes 1. Cameras facing away (dot ≤ 0) keep the raw distance. An empty array
	/// gives null.
	/// </summary>
	Transform FindClosestCamera(Transform[] camerasToCheck, Transform cameraCurrent)
	{
		float lowestValue = float.MaxValue;
		Transform closest = null;

		foreach (Transform camera in camerasToCheck)
		{
			float distance = Vector3.Distance(camera.position, cameraCurrent.position);

			// Rotation penalty
			float dot = Vector3.Dot(cameraCurrent.forward, camera.forward);
			if (dot > 0f)
			{
				distance /= (dot + 2f);
			}

			if (distance < lowestValue)
			{
				lowestValue = distance;
				closest = camera;
			}
		}

		return closest;
	}

	/// <summary>
	/// Ignored once time is out. After shotsPerPosition shots, it picks a random position other
	/// than the current one and animates the platform there.
	/// </summary>
	void NextPosition()
	{
		if (m_time <= 0f)
		{
			return;
		}

		if (m_player != null)
		{
			m_shotsUntilNextPosition--;

			if (m_shotsUntilNextPosition <= 0)
			{

				if (currentMode.playerPositions.Length > 1)
				{
					PlayerPosition newPosition = currentMode.playerPositions[Random.Range(0, currentMode.playerPositions.Length)];

					while (currentPosition == newPosition)
					{
						newPosition = currentMode.playerPositions[Random.Range(0, currentMode.playerPositions.Length)];
					}

					// The animation time scales with SpeedMultiplier, e.g. 2 × 1.5 s gives 3 s
					// while fire is on.
					float time = m_player.SpeedMultiplier * m_positionTransitionDuration;

					AnimateRotation.Do(m_platform.gameObject, EZAnimation.ANIM_MODE.FromTo, m_platform.transform.localEulerAngles, newPosition.transform.localEulerAngles, EZAnimation.expInOut, time, 0f, null, null);
					AnimatePosition.Do(m_platform.gameObject, EZAnimation.ANIM_MODE.FromTo, m_platform.transform.localPosition, newPosition.transform.localPosition, EZAnimation.expInOut, time, 0f, null, null);

					currentPosition = newPosition;

					// Instantiate Position effect
					GameObject obj = Instantiate(m_positionTransitionEffect, m_player.transform.position, m_player.transform.rotation) as GameObject;
					obj.transform.parent = m_player.transform;
				}

				// The counter is reset even when the mode has a single position and no move
				// happens.
				m_shotsUntilNextPosition = currentMode.shotsPerPosition;
			}
		}
	}

	void SetupBallMode()
	{
		if (!m_shootSliderShown)
		{
			// Slides the slider in from 200 units to the right, the first time only.
			AnimatePosition.Do(m_shootSlider.gameObject, EZAnimation.ANIM_MODE.FromTo, m_shootSlider.transform.localPosition + new Vector3(200f, 0f, 0f), m_shootSlider.transform.localPosition, EZAnimation.expOut, 0.5f, 0f, null, null);
			m_shootSliderShown = true;
		}

		m_ballMode = currentMode.modeSequence[m_ballModeIndex];

		foreach (BallModeSettings settings in m_ballModeSettings)
		{
			if (settings.mode == m_ballMode)
			{
				// Reskins the slider and knob, empties the slider and gives the player the mode's
				// ball.
				m_shootSlider.Copy(settings.slider, ControlCopyFlags.ClearSize);
				m_shootSlider.GetKnob().Copy(settings.knob, ControlCopyFlags.ClearSize);
				m_shootSlider.Value = 0f;
				m_player.BallPrefab = settings.ballPrefab;

				m_currentBallMode = settings;
				break;
			}
		}
	}

	public Color m_freezeTimeTextColor;

	/// <summary>
	/// Seconds of ice freeze left; while above zero, m_time is held.
	/// </summary>
	float m_freezeTime;
	float m_speedMultiplierTime;
	bool m_speedMultiplierOn;
	float m_netScaleTime;
	bool m_netScaleOn;

	public GameMode[] modes;
	public GameMode currentMode;

	int m_ballModeIndex;

	PlayerPosition currentPosition;
	/// <summary>
	/// Balls shot but not yet reported through BallCallback.
	/// </summary>
	int m_activeBalls;
	/// <summary>
	/// Shots left before NextPosition moves the platform.
	/// </summary>
	int m_shotsUntilNextPosition;

	Color m_scoreColor;

	public void Exit()
	{
		// Pause sets the time scale to 0, so it is restored before the "title" scene loads.
		Time.timeScale = 1f;
		Application.LoadLevel("title");
	}

	public void Results()
	{
		m_playerName.SetStatus("RESULTS");
		initialPanelManager.BringIn(resultsPanel);

		if (m_statsDisplay)
		{
			// Shows the stats of the last session, which StartGame replaces with a new
			// SessionStats.
			m_statsDisplay.SetUp(m_sessionStats);
		}
	}

	/// <summary>
	/// The last whole second written to timeText.
	/// </summary>
	private int m_lastSetTime = int.MaxValue;
	public string testMode = "Easy";
}
