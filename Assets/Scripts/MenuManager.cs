using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// A controller for the EZGui and Main Menus.
/// </summary>
public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// A static Getter for Unit vuforia error code.
    /// </summary>
    /// <returns>The init error code.</returns>
	[DllImport (QCARMacros.PLATFORM_DLL)]
	private static extern int getInitErrorCode();

    /// <summary>
    /// The splash two panel.
    /// </summary>
    public UIPanel splashTwo;

    /// <summary>
    /// The splash three panel.
    /// </summary>
    public UIPanel splashThree;

    /// <summary>
    /// The eula panel.
    /// </summary>
    public UIPanel eulaPanel;

    /// <summary>
    /// The initial panel.
    /// </summary>
    public UIPanel initialPanel;

    /// <summary>
    /// The wifi error panel.
    /// </summary>
    public UIPanel wifiError;

    /// <summary>
    /// The init error panel.
    /// </summary>
    public UIPanel initError;

    /// <summary>
    /// The initial panel manager.
    /// </summary>
    public UIPanelManager initialPanelManager;

    /// <summary>
    /// The music manager prefab.
    /// </summary>
	public GameObject musicManagerPrefab;

    /// <summary>
    /// Sfx for a Click on a button.
    /// </summary>
    public AudioSource click;

    /// <summary>
    /// The telemetry manager prefab.
    /// </summary>
    public TelemetryManager telemetryManagerPrefab;

    /// <summary>
    /// The scores display.
    /// </summary>
	public ScoresDisplay scoresDisplay;

    /// <summary>
    /// A static firstRun so that the splash screens only show at startup.
    /// </summary>
    static bool m_firstRun = true;

    /// <summary>
    /// Set once Escape has moved back or quit, until the key is let go.
    /// </summary>
    bool m_escapeHandled;

    /// <summary>
    /// Awake this instance.
    /// </summary>
	void Awake()
	{
	}
	
    /// <summary>
    /// Start this menu manager.
    /// </summary>
	void Start()
	{
		Invoke ("Begin", .1f);
		if(MusicManager.Instance == null && musicManagerPrefab != null)
		{
			GameObject.Instantiate(musicManagerPrefab);
		}
	}

    /// <summary>
    /// Begin the logic to test the QCAR Init and display the splash screens or wifi/error messages.
    /// </summary>
	public void Begin()
	{
		if (initialPanelManager) 
		{
			if (m_firstRun && splashTwo) 
			{
				m_firstRun = false;

#if UNITY_ANDROID
				// We're not running on iOS, and we detected a problem:

				TrackerBehaviour.InitError qcarInitErr = (TrackerBehaviour.InitError)getInitErrorCode();
				if ((int)qcarInitErr < 0) 
				{
					switch (qcarInitErr) 
					{
						case TrackerBehaviour.InitError.INIT_CANNOT_DOWNLOAD_DEVICE_SETTINGS:
							initialPanelManager.BringIn(wifiError);
							break;
						case TrackerBehaviour.InitError.INIT_DEVICE_NOT_SUPPORTED:
							initialPanelManager.BringIn(initError);
							break;
						case TrackerBehaviour.InitError.INIT_ERROR:
							initialPanelManager.BringIn(initError);
							break;
					}
				} 
				else 
#endif
					{
					//everything is okay, go ahead and show the first loading splash
					initialPanelManager.BringIn (splashTwo);
					
					//go to the next splash in 3 seconds
					Invoke ("EndSplashTwo", 3);
				}
			} else if (initialPanel) {
				initialPanelManager.BringIn (initialPanel);
			}
		}
	}

    /// <summary>
    /// Ends the first splash screen and shows the second.
    /// </summary>
	public void EndSplashTwo()
	{
		initialPanelManager.BringIn (splashThree);
		
		//go to eula in 3 seconds
		Invoke ("EndSplashThree", 3);
	}
	
    /// <summary>
    /// Ends the splash and transitions to eula or the main menu.
    /// </summary>
	public void EndSplashThree()
	{
		if(PlayerPrefs.GetInt("Eula", 0) == 0){
			initialPanelManager.BringIn(eulaPanel);
		}else{
			if(!TelemetryManager.Instance && telemetryManagerPrefab)
			{
				GameObject.Instantiate(telemetryManagerPrefab);
			}
			initialPanelManager.BringIn (initialPanel);
		}
	}

    /// <summary>
    /// Quit the application. Useful for button hooks.
    /// </summary>
	public void Quit()
	{
		Application.Quit ();
	}

    /// <summary>
    /// Get called by the Eula approve button to set the Eula flag in the player preferences.
    /// </summary>
	public void AcceptEula()
	{
		PlayerPrefs.SetInt ("Eula", 1);

		if(!TelemetryManager.Instance && telemetryManagerPrefab)
		{
			GameObject.Instantiate(telemetryManagerPrefab);
		}
	}

    /// <summary>
    /// Toggles the sound effect pref via music manager.
    /// </summary>
	public void ToggleSFX()
	{
		MusicManager.Instance.ToggleSFX ();
	}

    /// <summary>
    /// Toggles the music pref via music manager.
    /// </summary>
	public void ToggleMusic()
	{
		MusicManager.Instance.ToggleMusic ();
	}

    /// <summary>
    /// Set up easy game mode.
    /// </summary>
	public void PlayEasy()
	{
		PlayerPrefs.SetString ("Difficulty", "Easy");
	}


    /// <summary>
    /// Set up medium game mode.
    /// </summary>
	public void PlayMedium()
	{
		PlayerPrefs.SetString ("Difficulty", "Medium");
	}

    /// <summary>
    /// Set up hard game mode.
    /// </summary>
	public void PlayHard()
	{
		PlayerPrefs.SetString ("Difficulty", "Hard");
	}

    /// <summary>
    /// Loads the ticket level.  The ticket level will set up the world type and time of day.
    /// </summary>
	public void LoadLevelTicket()
	{
		Application.LoadLevel ("ticket");
	}

    /// <summary>
    /// Shows the player stats for easy mode via ScoresDisplay.
    /// </summary>
	void ShowEasy()
	{
		scoresDisplay.Easy ();
	}

    /// <summary>
    /// Shows the player stats for medium mode via ScoresDisplay.
    /// </summary>
	void ShowMedium()
	{
		scoresDisplay.Medium ();
	}

    /// <summary>
    /// Shows the player stats for hard mode via ScoresDisplay.
    /// </summary>
	void ShowHard()
	{
		scoresDisplay.Hard ();
	}

    /// <summary>
    /// Overrited FixedUpdate to test for key down.  Will transition the previous menu.
    /// </summary>
	public void FixedUpdate()
	{	
		bool down = Input.GetKey(KeyCode.Escape);
		if(down && !m_escapeHandled && !UIManager.instance.blockInput)
		{
			m_escapeHandled = true;
			if(initialPanelManager.CurrentPanel != initialPanel)
			{
				initialPanelManager.MoveBack();
                click.Play();
			}
			else 
			{
				Quit();
			}
		}
		// A held key acts once: the next press counts only after it is let go.
		m_escapeHandled &= down;
	}


}
