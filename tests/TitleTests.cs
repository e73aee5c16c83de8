using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[DllImport("QCARWrapper")]
	static extern void setInitErrorCode(int code);

	static bool Shows(Scenes.Title t, UIPanel p, float seconds)
	{
		return Play.Until(() => t.panels.CurrentPanel == p, seconds);
	}

	static Scenes.Title MainMenu()
	{
		Scenes.Title t = Play.Title();
		PlayerPrefs.SetInt("Eula", 1);
		Assert.True(Shows(t, t.main, 7f));
		return t;
	}

	static Scenes.Title Reload()
	{
		Application.LoadLevel("title");
		Host.Frame(Play.Step);
		return Scenes.title;
	}

	// A first run shows splash two at ~0.1 s, splash three 3 s later, the EULA 3 s later, and one MusicManager.
	[Fact]
	public void FirstRunShowsTheSplashesThenTheEula()
	{
		Scenes.Title t = Play.Title();
		Assert.True(Shows(t, t.splashTwo, 0.2f));
		float two = Time.time;
		Assert.InRange(two, 0.1f, 0.15f);
		Assert.True(Shows(t, t.splashThree, 3.1f));
		float three = Time.time;
		Assert.InRange(three - two, 2.99f, 3.03f);
		Assert.True(Shows(t, t.eula, 3.1f));
		Assert.InRange(Time.time - three, 2.99f, 3.03f);
		Assert.Single(UnityEngine.Object.FindSceneObjectsOfType(typeof(MusicManager)));
		Assert.True(TelemetryManager.Instance == null);
	}

	// With "Eula" saved the splashes end in the main menu with a TelemetryManager; a later visit goes straight there.
	[Fact]
	public void SavedEulaLeadsToTheMainMenuAndLaterVisitsSkipTheSplashes()
	{
		Scenes.Title t = MainMenu();
		Assert.True(TelemetryManager.Instance != null);
		t = Reload();
		Assert.True(Shows(t, t.main, 0.2f));
		Assert.Single(UnityEngine.Object.FindSceneObjectsOfType(typeof(TelemetryManager)));
	}

	// Init error codes -1 (INIT_ERROR), -2 (INIT_DEVICE_NOT_SUPPORTED), -3 (INIT_CANNOT_DOWNLOAD_DEVICE_SETTINGS) bring in their panel.
	[Fact]
	public void InitErrorCodesBringInTheirErrorPanel()
	{
		try
		{
			foreach ((int code, bool wifi) in new[] { (-1, false), (-2, false), (-3, true) })
			{
				setInitErrorCode(code);
				Scenes.Title t = Play.Title();
				Play.For(7f);
				Assert.Same(wifi ? t.wifiError : t.initError, t.panels.CurrentPanel);
			}
		}
		finally
		{
			setInitErrorCode(0);
		}
	}

	// Accepting the EULA saves "Eula" = 1 and makes one TelemetryManager.
	[Fact]
	public void AcceptingTheEulaSavesItAndMakesTheTelemetryManager()
	{
		Scenes.Title t = Play.Title();
		Assert.True(Shows(t, t.eula, 7f));
		t.menu.AcceptEula();
		t.menu.AcceptEula();
		Play.For(0.04f);
		Assert.Equal(1, PlayerPrefs.GetInt("Eula"));
		Assert.Single(UnityEngine.Object.FindSceneObjectsOfType(typeof(TelemetryManager)));
	}

	// Escape moves back one panel with the click sound, once however long it is held.
	[Fact]
	public void EscapeMovesBackOnePanelWithTheClick()
	{
		Scenes.Title t = MainMenu();
		t.panels.BringIn(t.settings);
		Input.SetKey(KeyCode.Escape, true);
		Play.For(0.1f);
		Input.SetKey(KeyCode.Escape, false);
		Assert.Same(t.main, t.panels.CurrentPanel);
		Assert.Same(t.menu.click.clip, t.menu.click.lastPlayed);
		Assert.False(Host.QuitRequested);
	}

	// Escape in the main menu quits, and does nothing while the UI blocks input.
	[Fact]
	public void EscapeQuitsFromTheMainMenuUnlessInputIsBlocked()
	{
		Scenes.Title t = MainMenu();
		UIManager.instance.blockInput = true;
		Input.SetKey(KeyCode.Escape, true);
		Play.For(0.1f);
		Assert.False(Host.QuitRequested);
		UIManager.instance.blockInput = false;
		Host.Frame(Play.Step);
		Input.SetKey(KeyCode.Escape, false);
		Assert.True(Host.QuitRequested);
		Assert.Same(t.main, t.panels.CurrentPanel);
	}

	// ToggleSFX and ToggleMusic save and mute through the one MusicManager, which is kept across a level load.
	[Fact]
	public void MenuTogglesSoundThroughTheKeptMusicManager()
	{
		Scenes.Title t = Play.Title();
		Host.Frame(Play.Step);
		MusicManager m = MusicManager.Instance;
		Assert.True(m.audio.isPlaying);
		t.menu.ToggleSFX();
		t.menu.ToggleMusic();
		Assert.Equal(0, PlayerPrefs.GetInt("SFX"));
		Assert.Equal(0, PlayerPrefs.GetInt("Music"));
		Assert.True(t.muter.audio.mute);
		Assert.True(m.audio.mute);
		t = Reload();
		Play.For(0.1f);
		Assert.Same(m, MusicManager.Instance);
		Assert.Single(UnityEngine.Object.FindSceneObjectsOfType(typeof(MusicManager)));
		Assert.True(t.muter.audio.mute);
		t.menu.ToggleSFX();
		Assert.False(t.muter.audio.mute);
	}

	// Unset toggles show their unsetDefault, Tap saves (SFXToggle also mutes), and a new scene shows the saved value.
	[Fact]
	public void TogglesShowTheDefaultThenSaveAndShowTheSavedValue()
	{
		Scenes.Title t = Play.Title();
		UIStateToggleBtn sfx = t.sfxToggle.GetComponent<UIStateToggleBtn>(), vibrate = t.vibrateToggle.GetComponent<UIStateToggleBtn>();
		Assert.Equal("On", sfx.StateName);
		Assert.Equal("On", vibrate.StateName);
		Assert.Equal(-1, PlayerPrefs.GetInt("SFX", -1));
		sfx.Tap();
		vibrate.Tap();
		Assert.Equal(0, PlayerPrefs.GetInt("SFX", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("Vibrate", -1));
		Assert.True(t.muter.audio.mute);
		t = Reload();
		Assert.Equal("Off", t.sfxToggle.GetComponent<UIStateToggleBtn>().StateName);
		Assert.Equal("Off", t.vibrateToggle.GetComponent<UIStateToggleBtn>().StateName);
		t.sfxToggle.GetComponent<UIStateToggleBtn>().Tap();
		Assert.Equal(1, PlayerPrefs.GetInt("SFX"));
		Assert.False(t.muter.audio.mute);
	}

	// PlayEasy / PlayMedium / PlayHard save the difficulty; LoadLevelTicket starts the ticket scene playing it.
	[Fact]
	public void PlayThenLoadLevelTicketPlaysThatMode()
	{
		Scenes.Title t = Play.Title();
		Host.Frame(Play.Step);
		t.menu.PlayEasy();
		Assert.Equal("Easy", PlayerPrefs.GetString("Difficulty"));
		t.menu.PlayMedium();
		Assert.Equal("Medium", PlayerPrefs.GetString("Difficulty"));
		t.menu.PlayHard();
		t.menu.LoadLevelTicket();
		Host.Frame(Play.Step);
		GameManager g = (GameManager)Assert.Single(UnityEngine.Object.FindSceneObjectsOfType(typeof(GameManager)));
		Assert.Equal("Hard", g.currentMode.name);
		Assert.Empty(UnityEngine.Object.FindSceneObjectsOfType(typeof(MenuManager)));
	}

	// Bringing in a loader panel runs its delegate: it saves its difficulty and loads "ticket", which plays that mode.
	[Fact]
	public void LoaderPanelSavesItsDifficultyAndLoadsTheTicket()
	{
		Scenes.Title t = Play.Title();
		Play.For(0.2f);
		Scenes.Ticket before = Scenes.ticket;
		Assert.Equal("", PlayerPrefs.GetString("Difficulty"));
		t.panels.BringIn(t.loadMedium);
		Assert.Equal("Medium", PlayerPrefs.GetString("Difficulty"));
		Assert.Equal("ticket", Application.loadedLevelName);
		Host.Frame(Play.Step);
		Assert.NotSame(before, Scenes.ticket);
		Assert.Equal("Medium", Scenes.ticket.game.currentMode.name);
	}

	static void Best(string mode, int score, int shots)
	{
		SessionStats s = new SessionStats();
		for (int i = 0; i < shots; i++)
		{
			s.ShootBall();
		}
		s.BallIn(GameManager.ShotType.Swish, score, shots);
		s.SaveBestStats(mode);
	}

	static void Shown(SessionStatsDisplay d, string score, int shots)
	{
		Assert.Equal(score, d.m_score.Text);
		Assert.Equal(shots.ToString(), d.m_ballsShot.Text);
		Assert.Equal(shots.ToString(), d.m_rimHits.Text);
		Assert.Equal("1", d.m_ballsIn.Text);
		Assert.Equal("1", d.m_maxCombo.Text);
		Assert.Equal("1", d.m_shotTypeBindings[(int)GameManager.ShotType.Swish].spriteText.Text);
		Assert.Equal("0", d.m_shotTypeBindings[(int)GameManager.ShotType.Bank].spriteText.Text);
		Assert.False(d.m_scoreRecord.active);
	}

	// The scores panel starts on Easy's bests; ShowEasy / ShowMedium / ShowHard show that mode's, score in three digits.
	[Fact]
	public void ScoresShowEachModesSavedBests()
	{
		Scenes.Title t = Play.Title();
		Best("Easy", 7, 2);
		Best("Medium", 42, 3);
		Best("Hard", 123, 4);
		t.panels.BringIn(t.scores);
		Host.Frame(Play.Step);
		Shown(t.stats, "007", 2);
		t.menu.gameObject.SendMessage("ShowMedium", null);
		Shown(t.stats, "042", 3);
		t.menu.gameObject.SendMessage("ShowHard", null);
		Shown(t.stats, "123", 4);
		t.menu.gameObject.SendMessage("ShowEasy", null);
		Shown(t.stats, "007", 2);
	}
}
