/*
 * Each time the panel is enabled, adds a temporary transition callback that stores m_difficulty
 * under the "Difficulty" preference and then loads the ticket scene.
 */
using UnityEngine;

[RequireComponent(typeof (UIPanel))]
public class LevelLoader : MonoBehaviour
{
	public string m_difficulty;

	UIPanel m_panel;

	void Awake(){
		m_panel = GetComponent(typeof(UIPanel)) as UIPanel;
	}

	void OnEnable(){
		m_panel.AddTempTransitionDelegate (LoadLevelDelegate);
	}

	void LoadLevelDelegate(UIPanelBase panel, EZTransition transition){
		PlayerPrefs.SetString ("Difficulty", m_difficulty);
		Application.LoadLevel ("ticket");
	}
}
