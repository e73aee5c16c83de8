using UnityEngine;

/// <summary>
/// Session stats display.  Given a Set of SessionStats, will set all the text and GameObject records.
/// </summary>
public class SessionStatsDisplay : MonoBehaviour
{
	/// <summary>
	/// A binding between SessionStats ShotType and a SpriteText for display.
	/// </summary>
	[System.Serializable]
	public class StatToTextBind
	{
		public GameManager.ShotType type; // the shot type
		public SpriteText spriteText; // the GUI text widget where this type will be shown
	}

	public SpriteText m_score;
	public GameObject m_scoreRecord;

	public SpriteText m_ballsShot;
	public GameObject m_ballsShotRecord;
	
	public SpriteText m_ballsIn;
	public GameObject m_ballsInRecord;
	
	public SpriteText m_maxCombo;
	public GameObject m_maxComboRecord;

	public SpriteText m_rimHits;
	public GameObject m_rimHitsRecord;

	public StatToTextBind[] m_shotTypeBindings;

	public void SetUp(SessionStats stats)
	{
		// D3 pads to three digits: 7 becomes "007". Values of 1000 or more show in full.
		m_score.Text = stats.m_score.ToString("D3");

		if(m_scoreRecord){
			// Record markers are optional; each one is shown only when its stat is a record.
			m_scoreRecord.SetActiveRecursively(stats.m_scoreRecord);
		}

		m_ballsShot.Text = stats.m_ballsShot.ToString();
		
		if(m_ballsShotRecord)
		{
			m_ballsShotRecord.SetActiveRecursively(stats.m_ballsShotRecord);
		}
		
		m_ballsIn.Text = stats.m_ballsIn.ToString();

		if(m_ballsInRecord)
		{
			m_ballsInRecord.SetActiveRecursively(stats.m_ballsInRecord);
		}

		m_maxCombo.Text = stats.m_maxCombo.ToString();

		if(m_maxComboRecord)
		{
			m_maxComboRecord.SetActiveRecursively(stats.m_maxComboRecord);
		}

		if(m_rimHits != null)
		{
			m_rimHits.Text = stats.m_rimHits.ToString();
		}
		
		if(m_rimHitsRecord)
		{
			m_rimHitsRecord.SetActiveRecursively(stats.m_rimHitsRecord);
		}
		
		foreach(StatToTextBind bind in m_shotTypeBindings){
			if(bind.spriteText != null){
				// The cast indexes m_shotType by the enum value, so the enum order and the array
				// layout have to match.
				bind.spriteText.Text = stats.m_shotType[(int)bind.type].ToString();
			}
		}
	}
}
