/*
 * Builds each scene from code and hands control back to Host. StartApp resets Host, registers
 * Build as Host.LevelBuilder and builds the title scene. Any later load by level name goes back
 * through Build, which brackets construction with Host.BeginScene and Host.StartScene. The name
 * "title" builds the menu scene and any other name builds the ticket scene. BuildTitle and
 * BuildTicket wire objects and settings directly into the scripts' public fields through small
 * factory helpers. The result of each build is stored in the static title or ticket field, which
 * the host reads to press buttons and read texts.
 */
using UnityEngine;

/// <summary>
/// Builds the two scenes the game loads, "title" and "ticket", as GameObjects with the components and field
/// values the scripts read, in place of the engine's scene files. Art and sound are blank placeholders.
/// The example program and the tests both start the game from here.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The title scene's parts, for the host to press and read.
	/// </summary>
	public class Title
	{
		public MenuManager menu;
		public UIPanelManager panels;
		public UIPanel splashTwo, splashThree, eula, main, wifiError, initError, settings, scores, loadEasy, loadMedium, loadHard;
		public SFXToggle sfxToggle;
		public PesistantToggle vibrateToggle;
		public SFXMuter muter;
		public ScoresDisplay scoresDisplay;
		public SessionStatsDisplay stats;
		public PanelMirror mirror;
		public ExternalDeactivate backdrop;
	}

	/// <summary>
	/// The ticket scene's parts, for the host to press and read.
	/// </summary>
	public class Ticket
	{
		public GameManager game;
		public UIPanelManager panels;
		public TrackerBehaviour tracker;
		public TrackableBehaviour marker;
		public CameraDeviceBehaviour cameraDevice;
		public UISlider slider;
		public SpriteText score, time, playerName, fps;
		public SessionStatsDisplay stats;
		public Transform hoop, platform;
		public Rotate spinner;
		public Material ticketFull;
	}

	/// <summary>
	/// Each field holds the parts of the most recent build of its scene and is replaced on every
	/// rebuild. After Exit, Program reads Scenes.title again rather than keeping its old reference.
	/// </summary>
	public static Title title;
	public static Ticket ticket;

	/// <summary>
	/// Builds a level by name and starts it, as a scene load does.
	/// </summary>
	public static void Build(string level)
	{
		Host.BeginScene();
		if (level == "title")
		{
			title = BuildTitle();
		}
		else
		{
			ticket = BuildTicket();
		}
		Host.StartScene();
	}

	/// <summary>
	/// Starts the game afresh, as a new run of the app: empty world, the title scene.
	/// </summary>
	public static void StartApp()
	{
		Host.Reset();
		Host.LevelBuilder = Build;
		// Resets MenuManager's private static m_firstRun to true so each new run opens like a
		// first launch; Program relies on this to reach the EULA panel. If the field name no
		// longer matches, GetField returns null and SetValue throws.
		typeof(MenuManager).GetField("m_firstRun", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
		Build("title");
	}

	static Title BuildTitle()
	{
		Title t = new Title();
		GameObject ui = new GameObject("UI");
		t.panels = ui.AddComponent<UIPanelManager>();
		t.splashTwo = Panel("Splash two", ui);
		t.splashThree = Panel("Splash three", ui);
		t.eula = Panel("EULA", ui);
		t.main = Panel("Main menu", ui);
		t.wifiError = Panel("Wifi error", ui);
		t.initError = Panel("Init error", ui);
		t.settings = Panel("Settings", ui);
		t.scores = Panel("Best scores", ui);
		// Each loading panel carries a LevelLoader with its difficulty name, one per difficulty
		// the menu can pick.
		t.loadEasy = Loader("Loading Easy", "Easy", ui);
		t.loadMedium = Loader("Loading Medium", "Medium", ui);
		t.loadHard = Loader("Loading Hard", "Hard", ui);

		t.sfxToggle = Add<SFXToggle>("SFX toggle", t.settings.gameObject);
		// The keys and the unset default of 1 match the PlayerPrefs.GetInt("SFX", 1) reads in
		// SFXMuter and MusicManager, so an unset preference counts as on everywhere.
		t.sfxToggle.preferenceKey = "SFX";
		t.sfxToggle.unsetDefault = 1;
		t.vibrateToggle = Add<PesistantToggle>("Vibrate toggle", t.settings.gameObject);
		t.vibrateToggle.preferenceKey = "Vibrate";
		t.vibrateToggle.unsetDefault = 1;
		t.mirror = t.settings.gameObject.AddComponent<PanelMirror>();
		t.mirror.m_target = Object("Settings shadow", ui).transform;
		t.mirror.m_target.gameObject.active = false;

		t.scoresDisplay = t.scores.gameObject.AddComponent<ScoresDisplay>();
		t.stats = t.scoresDisplay.m_statsDisplay = StatsDisplay(t.scores.gameObject);
		t.backdrop = t.scores.gameObject.AddComponent<ExternalDeactivate>();
		t.backdrop.m_target = Object("Scores backdrop", ui);
		t.backdrop.m_target.active = false;

		// The menu manager sits at the root, outside the UI panels, so hiding a panel never
		// deactivates it.
		t.menu = Add<MenuManager>("Menu manager", null);
		t.menu.splashTwo = t.splashTwo;
		t.menu.splashThree = t.splashThree;
		t.menu.eulaPanel = t.eula;
		t.menu.initialPanel = t.main;
		t.menu.wifiError = t.wifiError;
		t.menu.initError = t.initError;
		t.menu.initialPanelManager = t.panels;
		t.menu.scoresDisplay = t.scoresDisplay;
		t.menu.click = Sound(t.menu.gameObject, "click");
		// Reads the SFX preference in Awake, so the menu's click source starts muted or not
		// without waiting for a toggle.
		t.muter = t.menu.gameObject.AddComponent<SFXMuter>();
		t.menu.musicManagerPrefab = Prefab(Add<MusicManager>("Music manager", null)).gameObject;
		// The audio source goes on the prefab's object after Prefab is called. MusicManager.Start
		// returns early when audio is null, so without this line the music never starts.
		Sound(t.menu.musicManagerPrefab, "music");
		t.menu.telemetryManagerPrefab = Prefab(Add<TelemetryManager>("Telemetry manager", null));
		return t;
	}

	static Ticket BuildTicket()
	{
		Ticket t = new Ticket();
		GameObject world = new GameObject("World");
		// The camera stands 4 m up and 9 m back, pitched 15° down toward the court. The first
		// landscape view at 705 uses the same pose.
		GameObject cam = Object("AR camera", null);
		cam.transform.position = new Vector3(0f, 4f, -9f);
		cam.transform.rotation = Quaternion.Euler(15f, 0f, 0f);
		t.tracker = cam.AddComponent<TrackerBehaviour>();
		t.cameraDevice = cam.AddComponent<CameraDeviceBehaviour>();
		t.marker = Add<TrackableBehaviour>("Ticket marker", null);
		// Program points the tracker at this marker by setting LastTracked. SpawnPlayer on the
		// marker carries the player prefab and the full-ticket material.
		SpawnPlayer spawnPlayer = t.marker.gameObject.AddComponent<SpawnPlayer>();
		t.ticketFull = spawnPlayer.m_ticketFull = new Material { name = "Ticket full" };
		spawnPlayer.m_player = PlayerPrefab();

		// The court: the hoop with its net at 3 m, the platform the player stands on, and the spots it moves to.
		t.hoop = Object("Hoop", world).transform;
		// Net is the hoop's only child, so GetChild(0) at 707 finds it. Raising the hoop puts the
		// net at world height 3, the rim height that Ball's downward-crossing test compares
		// against.
		Add<Net>("Net", t.hoop.gameObject);
		t.hoop.localPosition = new Vector3(0f, 3f, 0f);
		t.platform = Object("Platform", world).transform;
		Transform spawn = Object("Spawn", t.platform.gameObject).transform;
		// Each yaw turns a spot to face the hoop at the origin. For example, the right wing at (3,
		// -3) looks along (-3, 3), which is a yaw of -45°. The platform starts on the centre spot.
		PlayerPosition[] positions = new PlayerPosition[] { Position("Centre", world, 0f, -4f, 0f, 0.5f), Position("Right wing", world, 3f, -3f, -45f, 0.6f), Position("Left wing", world, -3f, -3f, 45f, 0.4f) };
		t.platform.localPosition = positions[0].transform.localPosition;
		t.spinner = Add<Rotate>("Spinning prop", world);

		GameObject ui = new GameObject("UI");
		t.panels = ui.AddComponent<UIPanelManager>();
		t.score = Add<SpriteText>("Score", ui);
		t.time = Add<SpriteText>("Time", ui);
		// The FPS readout needs both ShowFPS and a SpriteText on the same object.
		t.fps = Add<ShowFPS>("FPS", ui).gameObject.AddComponent<SpriteText>();
		t.slider = Add<UISlider>("Shoot slider", ui);
		t.slider.knob = Add<UIScrollKnob>("Knob", t.slider.gameObject);
		PlayerName playerName = Add<PlayerName>("Player name", ui);
		t.playerName = playerName.GetComponent<SpriteText>();
		playerName.m_number = Color.yellow;
		playerName.m_name = Color.white;
		playerName.m_status = Color.red;

		GameManager g = t.game = Add<GameManager>("Game manager", null);
		Sound(g.gameObject, "buzzer");
		g.initialPanelManager = t.panels;
		g.searchingPanel = Panel("Searching", ui);
		g.helpPanel = Panel("Help", ui);
		g.inGamePanel = Panel("In game", ui);
		g.gameOverPanel = Panel("Game over", ui);
		g.resultsPanel = Panel("Results", ui);
		g.pausePanel = Panel("Paused", ui);
		g.scoreText = t.score;
		g.timeText = t.time;
		g.m_tracker = t.tracker;
		g.m_arCam = cam.AddComponent<Camera>();
		g.m_court = Add<Animation>("Court", world);
		g.m_court.gameObject.AddComponent<MeshRenderer>();
		g.m_unfoldAnimation = Clip(g.m_court, "Unfold", 3f);
		g.m_cullUnderSide = Add<MeshRenderer>("Cull underside", world);
		g.m_worldRoot = world;
		g.m_playerSpawn = spawn;
		g.m_platform = t.platform;
		// A child of the camera, 1 m below and 3 m ahead of it, so it moves with the camera.
		g.m_cameraPlatformTarget = Object("Platform view", cam).transform;
		g.m_cameraPlatformTarget.localPosition = new Vector3(0f, -1f, 3f);
		g.m_positionTransitionDuration = 1f;
		g.m_positionTransitionEffect = Prefab(Object("Position effect", null).transform).gameObject;
		g.m_shootSlider = t.slider;
		g.m_playerName = playerName;
		// The results panel's stats display is what Program's PrintStats reads after calling
		// Results.
		g.m_statsDisplay = t.stats = StatsDisplay(g.resultsPanel.gameObject);
		g.m_fixedCamerasLandscape = new Transform[] { View("Front view", world, 0f, 4f, -9f, 0f), View("Side view", world, 8f, 4f, -3f, -70f) };
		g.m_fixedCamerasPortrait = new Transform[] { View("High view", world, 0f, 7f, -10f, 0f) };
		g.m_target = t.hoop.GetChild(0);
		// Ball multiplies the net's radius by its lossyScale.x, which includes the hoop's scale.
		// Scaling the hoop by 2 widens the scoring circle from x²+z² ≤ r² to x²+z² ≤ 4r².
		g.m_netScale = t.hoop;
		g.m_scoreBoard = Object("Score board", world).transform;
		g.m_scoreEffectTransform = t.hoop;
		g.m_uiTextPayoffTransform = Object("Payoff", ui).transform;
		g.m_comboColor = Color.yellow;
		g.m_freezeTimeTextColor = Color.blue;
		// This is a separate prefab from the title's. KeptInstance keeps the first
		// TelemetryManager made, so a later copy from this prefab destroys itself in Awake.
		g.telemetryManagerPrefab = Prefab(Add<TelemetryManager>("Telemetry manager", null));
		g.m_grunts = new AudioClip[] { new AudioClip { name = "grunt" } };
		g.m_buzzerSound = new AudioClip { name = "buzzer" };
		g.m_tickSounds = new AudioClip[] { new AudioClip { name = "tick" }, new AudioClip { name = "tock" } };
		g.m_crowdAudio = Add<CrowdAudio>("Crowd", null);
		Sound(g.m_crowdAudio.gameObject, "crowd");
		g.m_crowdAudio.gameObject.AddComponent<SFXMuter>();
		// CrowdAudio clamps the excitement level to these three loops. A level of 5 is clamped to
		// 2, so any higher combo stays on "crowd wild".
		g.m_crowdAudio.m_excitementLoops = new AudioClip[] { new AudioClip { name = "crowd calm" }, new AudioClip { name = "crowd loud" }, new AudioClip { name = "crowd wild" } };
		g.m_crowdAudio.m_cheers = new AudioClip[] { new AudioClip { name = "cheer" } };
		g.m_crowdAudio.m_ohs = new AudioClip[] { new AudioClip { name = "oh" } };

		// There is one settings entry per BallMode value, in enum order, so entry i describes the
		// i-th enum value. ballPrefab falls back to the first entry's ball.
		GameManager.BallMode[] modes = (GameManager.BallMode[])System.Enum.GetValues(typeof(GameManager.BallMode));
		g.m_ballModeSettings = new GameManager.BallModeSettings[modes.Length];
		for (int i = 0; i < modes.Length; i++)
		{
			g.m_ballModeSettings[i] = BallMode(modes[i], i);
		}
		g.ballPrefab = g.m_ballModeSettings[0].ballPrefab;

		GameManager.BallMode regular = GameManager.BallMode.Regular, fire = GameManager.BallMode.Fire, ice = GameManager.BallMode.Ice, exploding = GameManager.BallMode.Exploding;
		// Each mode has a shot sequence of ball modes. Easy has 6 entries and 3 shots per
		// position, while Hard has 8 entries with more regular balls between the bonuses and 2
		// shots per position.
		g.modes = new GameManager.GameMode[]
		{
			Mode("Easy", positions, 3, 0.25f, 0.1f, regular, fire, regular, ice, regular, exploding),
			Mode("Medium", positions, 3, 0.3f, 0.06f, regular, regular, fire, regular, ice, regular, exploding),
			Mode("Hard", positions, 2, 0.4f, 0.04f, regular, regular, regular, fire, regular, ice, regular, exploding),
		};
		// The game starts on Easy until the chosen difficulty replaces currentMode.
		g.currentMode = g.modes[0];
		return t;
	}

	/// <summary>
	/// The player prefab: a player with its animation clips and a hand 2 m up to hold the ball.
	/// </summary>
	static Player PlayerPrefab()
	{
		Player player = Add<Player>("Player", null);
		player.m_name = "Ray";
		player.m_number = 23;
		player.m_ballAttachTransform = Object("Hand", player.gameObject).transform;
		player.m_ballAttachTransform.localPosition = new Vector3(0f, 2f, 0f);
		Sound(player.gameObject, "grunts");
		// The controller is fetched, not added, so adding Player must already have put a
		// PlayerAnimControler on the object.
		PlayerAnimControler anim = player.GetComponent<PlayerAnimControler>();
		anim.m_animation = player.gameObject.AddComponent<Animation>();
		anim.m_windUpAnimation = Clip(anim.m_animation, "Wind up", 1f);
		anim.m_shootLowAnimation = Clip(anim.m_animation, "Shoot low", 1f);
		anim.m_shootHighAnimation = Clip(anim.m_animation, "Shoot high", 1f);
		anim.m_scoreAnimation = Clip(anim.m_animation, "Celebrate", 1f);
		anim.m_missAnimation = Clip(anim.m_animation, "Shrug", 1f);
		anim.m_highScoreAnimation = Clip(anim.m_animation, "Backwards shot", 2f);
		anim.m_hotBallAnimation = Clip(anim.m_animation, "Hot hands", 2f);
		anim.m_idleAnims = new PlayerAnimControler.RandomAnim[] { Idle(anim.m_animation, "Bounce", 1f), Idle(anim.m_animation, "Look around", 2f) };
		return Prefab(player);
	}

	static PlayerAnimControler.RandomAnim Idle(Animation animation, string name, float chance)
	{
		PlayerAnimControler.RandomAnim idle = new PlayerAnimControler.RandomAnim();
		// Every idle clip is 2 s long whatever its chance; the chance argument only fills
		// m_chance.
		idle.m_name = Clip(animation, name, 2f);
		idle.m_chance = chance;
		return idle;
	}

	/// <summary>
	/// One ball mode's settings: its ball prefab, slider look, effects, payoff text and sound.
	/// </summary>
	static GameManager.BallModeSettings BallMode(GameManager.BallMode mode, int index)
	{
		GameManager.BallModeSettings s = new GameManager.BallModeSettings();
		s.mode = mode;
		// The green channel steps by a quarter per enum index. Index 0 gives red (1, 0, 0) and
		// index 2 gives (1, 0.5, 0).
		Color look = new Color(1f, index * 0.25f, 0f);
		s.slider = Prefab(Add<UIAutoSprite>(mode + " slider", null));
		s.slider.color = look;
		s.knob = Prefab(Add<UIAutoSprite>(mode + " knob", null));
		s.knob.color = look;
		s.uiIndicator = Prefab(Add<UIAutoSprite>(mode + " indicator", null));
		s.scoreEffectPrefab = Prefab(Object(mode + " score effect", null).transform).gameObject;
		Ball ball = s.ballPrefab = Add<Ball>(mode + " ball", null);
		ball.m_mode = mode;
		ball.rigidbody.mass = 0.591f;
		// The three clips fill the levels 0, 1 and 2 that Ball.PlayWoosh indexes; any other level
		// plays nothing.
		ball.m_wooshes = new AudioClip[] { new AudioClip { name = "woosh low" }, new AudioClip { name = "woosh" }, new AudioClip { name = "woosh high" } };
		Sound(ball.gameObject, "woosh");
		ball.gameObject.AddComponent<SFXMuter>();
		ball.gameObject.AddComponent<PhysicsDynamicProp>();
		ball.gameObject.AddComponent<PhysicsMagnus>();
		ball.gameObject.AddComponent<Rotate>();
		// Prefab is called only after every component is on the ball, so the prefab carries them
		// all.
		Prefab(ball);
		// Regular balls leave courtEffectPrefab, uiTextPayoff and effectAudio null, and
		// uiTextPayoffTime at its default.
		if (mode != GameManager.BallMode.Regular)
		{
			s.courtEffectPrefab = Prefab(Object(mode + " court effect", null).transform).gameObject;
			s.uiTextPayoff = Prefab(Add<UIAutoSprite>(mode + " payoff", null));
			s.uiTextPayoffTime = 2f;
			s.effectAudio = new AudioClip { name = mode + " effect" };
		}
		return s;
	}

	static GameManager.GameMode Mode(string name, PlayerPosition[] positions, int shotsPerPosition, float range, float deadzone, params GameManager.BallMode[] sequence)
	{
		GameManager.GameMode mode = new GameManager.GameMode();
		mode.name = name;
		mode.playerPositions = positions;
		mode.shotsPerPosition = shotsPerPosition;
		mode.sliderRange = range;
		mode.sliderDeadzone = deadzone;
		mode.modeSequence = sequence;
		return mode;
	}

	static PlayerPosition Position(string name, GameObject world, float x, float z, float yaw, float sweetSpot)
	{
		PlayerPosition position = Add<PlayerPosition>(name, world);
		position.transform.localPosition = new Vector3(x, 0f, z);
		position.transform.localEulerAngles = new Vector3(0f, yaw, 0f);
		position.sweetSpot = sweetSpot;
		return position;
	}

	static Transform View(string name, GameObject world, float x, float y, float z, float yaw)
	{
		Transform view = Object(name, world).transform;
		view.position = new Vector3(x, y, z);
		// Every view has the same 15° downward pitch as the AR camera; only position and yaw
		// differ.
		view.rotation = Quaternion.Euler(15f, yaw, 0f);
		return view;
	}

	/// <summary>
	/// A stats display with a text for each stat and shot type, and a record marker for each stat.
	/// </summary>
	static SessionStatsDisplay StatsDisplay(GameObject panel)
	{
		SessionStatsDisplay d = panel.AddComponent<SessionStatsDisplay>();
		d.m_score = Add<SpriteText>("Score", panel);
		d.m_ballsShot = Add<SpriteText>("Balls shot", panel);
		d.m_ballsIn = Add<SpriteText>("Balls in", panel);
		d.m_maxCombo = Add<SpriteText>("Max combo", panel);
		d.m_rimHits = Add<SpriteText>("Rim hits", panel);
		d.m_scoreRecord = Object("Score record", panel);
		d.m_ballsShotRecord = Object("Balls shot record", panel);
		d.m_ballsInRecord = Object("Balls in record", panel);
		d.m_maxComboRecord = Object("Max combo record", panel);
		d.m_rimHitsRecord = Object("Rim hits record", panel);
		// One binding per ShotType value, Miss included, so PrintStats prints a count for each
		// shot type.
		GameManager.ShotType[] types = (GameManager.ShotType[])System.Enum.GetValues(typeof(GameManager.ShotType));
		d.m_shotTypeBindings = new SessionStatsDisplay.StatToTextBind[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			d.m_shotTypeBindings[i] = new SessionStatsDisplay.StatToTextBind();
			d.m_shotTypeBindings[i].type = types[i];
			d.m_shotTypeBindings[i].spriteText = Add<SpriteText>(types[i].ToString(), panel);
		}
		return d;
	}

	static UIPanel Panel(string name, GameObject ui)
	{
		UIPanel panel = Add<UIPanel>(name, ui);
		// Panels start inactive; the panel manager activates whichever one it brings in.
		panel.gameObject.active = false;
		return panel;
	}

	static UIPanel Loader(string name, string difficulty, GameObject ui)
	{
		UIPanel panel = Panel(name, ui);
		panel.gameObject.AddComponent<LevelLoader>().m_difficulty = difficulty;
		return panel;
	}

	static AnimationClip Clip(Animation animation, string name, float length)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length };
		// Each clip is registered under its own name.
		animation.AddClip(clip, name);
		return clip;
	}

	static AudioSource Sound(GameObject go, string clip)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		// The clip here is only named; the audio scripts that play one-shots pass their own clips.
		source.clip = new AudioClip { name = clip };
		return source;
	}

	static T Prefab<T>(T component) where T : Component
	{
		// Returns the same component so a call can be wrapped around Add and assigned in one line.
		Host.Prefab(component.gameObject);
		return component;
	}

	static GameObject Object(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the scene root.
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	static T Add<T>(string name, GameObject parent) where T : Component
	{
		return Object(name, parent).AddComponent<T>();
	}
}
