/*
 * Counts one play session's shots, makes, combos, rim hits and per-shot-type tallies, and keeps
 * per-mode bests in PlayerPrefs. ShootBall and BallIn are called as shots happen. SaveBestStats
 * then writes each value that beats the stored one and sets the matching record flags, and
 * RetrieveStats loads the stored bests back into the same fields. Keys are the mode name followed
 * by the stat name.
 */
using UnityEngine;

[System.Serializable]
public class SessionStats
{
	public	int		m_score;
	public	bool	m_scoreRecord;
	public	int		m_ballsShot;
	public	bool	m_ballsShotRecord;
	public	int		m_ballsIn;
	public	bool	m_ballsInRecord;
	public	int		m_maxCombo;
	public	bool	m_maxComboRecord;
	public	int		m_currentCombo;
	public	int		m_rimHits;
	public	bool	m_rimHitsRecord;
	public	int[]		m_shotType;
	public	bool[]		m_shotTypeRecord;
	
	public SessionStats()
	{
		m_score = 0;
		m_ballsShot = 0;
		m_ballsIn = 0;
		m_maxCombo = 0;
		m_rimHits = 0;
		// Both arrays are sized by the number of ShotType values and indexed by the cast value, so
		// those values must run from 0 without gaps.
		m_shotType = new int [System.Enum.GetValues(typeof(GameManager.ShotType)).Length];
		m_shotTypeRecord = new bool[System.Enum.GetValues(typeof(GameManager.ShotType)).Length];
	}
	
	public void ShootBall()
	{
		m_ballsShot++;
	}
	
	public void BallIn( GameManager.ShotType shotType, int score, int rimHits)
	{
		m_rimHits += rimHits;
		m_score += score;
		// A positive score counts as a make and extends the combo, and zero resets the combo.
		// Example: combo 2 with max 2 becomes 3 and 3, then a miss sets the combo to 0 and leaves
		// the max at 3.
		if ( score > 0)
		{
			m_currentCombo++;
			m_ballsIn++;
			m_maxCombo = (m_currentCombo > m_maxCombo)? m_currentCombo: m_maxCombo;
		}
		else
		{
			m_currentCombo = 0;
		}
		m_shotType[(int) shotType]++;
	}
	
	public bool SaveBestStats( string modeName)
	{
		// The score and shot-type flags reflect this call alone, while the others, combined with
		// |=, stay true once set.
		m_scoreRecord = SaveBestStat( modeName, "score", 0, m_score);
		m_ballsShotRecord |= SaveBestStat( modeName, "ballsShot", 0, m_ballsShot);
		m_ballsInRecord |= SaveBestStat( modeName, "ballsIn", 0, m_ballsIn);
		m_maxComboRecord |= SaveBestStat( modeName, "maxCombo", 0, m_maxCombo);
		m_rimHitsRecord |= SaveBestStat( modeName, "rimHits", 0, m_rimHits);
		foreach ( int shotType in System.Enum.GetValues(typeof(GameManager.ShotType)))
		{
			m_shotTypeRecord[shotType] = SaveBestStat( modeName, System.Enum.GetName(typeof(GameManager.ShotType), shotType), 0, m_shotType[shotType]);
		}
		
		return m_scoreRecord;
	}
	
	public void RetrieveStats( string modeName)
	{
		m_score = RetrieveStat( modeName, "score", 0);
		m_ballsShot = RetrieveStat( modeName, "ballsShot", 0);
		m_ballsIn = RetrieveStat( modeName, "ballsIn", 0);
		m_maxCombo = RetrieveStat( modeName, "maxCombo", 0);
		m_rimHits = RetrieveStat( modeName, "rimHits", 0);
		foreach ( int shotType in System.Enum.GetValues(typeof(GameManager.ShotType)))
		{
			m_shotType[shotType] = RetrieveStat( modeName, System.Enum.GetName(typeof(GameManager.ShotType), shotType), 0);
		}
	}
	
	// NOTE: All stat functions could be targeted at an arbitrary persistence medium; e.g. file system or (dare i say it?) database
	// However there's not much to gain by doing it this way and it's probably better to consider functionality relating to global high scores
	private int RetrieveStat( string modeName, string statName, int statDefault)
	{
		string	stat = modeName + statName;
		return	PlayerPrefs.GetInt( stat, statDefault);
	}
	
	private bool SaveBestStat( string modeName, string statName, int statDefault, int statValue)
	{
		string	stat = modeName + statName;
		// Writes only on a strict improvement over the stored or default value, so a stored 10 and
		// a value of 10 return false. Example key: mode M with stat score gives Mscore.
		if ( PlayerPrefs.GetInt( stat, statDefault) < statValue)
		{
			PlayerPrefs.SetInt( stat, statValue);
			return true;
		}
		return false;
	}
}
