/*
 * Drives a character's Animation component through a small state machine. Callers queue a target
 * state with SendEvent, or set the wind-up and shot-speed values, and FixedUpdate applies the
 * queued state on the next physics step. It does this by cross-fading to that state's clip and
 * storing the clip's AnimationState in a table indexed by State. Shoot, Score, Miss and HighScore
 * each queue Idle behind them, and Idle waits until the playing clip is nearly done. Idle clips
 * are drawn by weight from m_idleAnims, with a coin flip for the hot-ball clip when HotBall is
 * set, and optional text fields show debug state each step.
 */
using UnityEngine;

public class PlayerAnimControler : MonoBehaviour
{
	public Animation	m_animation;
	
	[System.Serializable]
	public class RandomAnim
	{
		public AnimationClip	m_name;
		public float			m_chance;
		/// <summary>
		/// Upper bound of this entry's slice of 0..1, filled in by Awake; SelectIdle compares a
		/// random draw against it.
		/// </summary>
		float					m_normalisedCumulativeChance;

		public float NormalisedCumulativeChance
		{
			get
			{
				return m_normalisedCumulativeChance;
			}
			set
			{
				m_normalisedCumulativeChance = value;
			}
		}
	};
	
	public enum State
	{
		Idle = 0,
		WindUp,
		Shoot,
		Score,
		Miss,
		HighScore,
		/// <summary>
		/// Not a real state; its value is the number of states and sizes m_animationState.
		/// </summary>
		Count
	};
	
	public enum Event
	{
		StartWindUp,
		Shoot,
		Score,
		Miss,
		HighScore
	};
	
	// State transitions
	StateChanged		m_stateChangedDelegate;
	State				m_state;
	State				m_nextState;
	float				m_shootSpeed = 1.0f;
	/// <summary>
	/// Last AnimationState started for each State, indexed by (int)State; an entry stays null until
	/// that state is first entered.
	/// </summary>
	private AnimationState[] m_animationState;
	bool				m_hotBall;
	
	/// <summary>
	/// In the WindUp state this becomes the clip's normalized time, and on Shoot it picks the high
	/// or low clip against m_shootHighThreshold.
	/// </summary>
	float				m_windUp;
	// Animation clips
	public AnimationClip m_windUpAnimation;
	public AnimationClip m_shootLowAnimation;
	public AnimationClip m_shootHighAnimation;
	public AnimationClip m_scoreAnimation;
	public AnimationClip m_missAnimation;
	public AnimationClip m_highScoreAnimation;
	public AnimationClip m_hotBallAnimation;
	public RandomAnim[]	m_idleAnims;
	// Blending 
	public float m_toWindUpBlendTime = 0.2f;
	public float m_shootHighThreshold = 0.5f;
	public float m_toShootBlendTime = 0.2f;
	public float m_toScoreBlendTime = 0.2f;
	public float m_toMissBlendTime = 0.2f;
	public float m_toHighScoreBlendTime = 0.2f;
	public float m_toHotBallBlendTime = 0.2f;
	public float m_toIdleBlendTime = 0.2f;

	public SpriteText		stateName;
	public SpriteText		nextStateName;
	public SpriteText		windUpDisplay;
	public SpriteText		animStateDisplay;
	

	public void SetStateChangedDelegate( StateChanged del )
	{
		m_stateChangedDelegate = del;
	}
	
	public State CurrentState
	{
		get
		{
			return m_state;
		}
	}

	public bool HotBall
	{
		set
		{
			m_hotBall = value;
		}
	}
	public float WindUp
	{
		get
		{
			return m_windUp;
		}
		set
		{
			m_windUp = value;
		}
	}
	
	public float ShootSpeed
	{
		get
		{
			return m_shootSpeed;
		}
		set
		{
			m_shootSpeed = value;
		}
	}
	
	/// Awake is called when the script instance is being loaded.
	void Awake()
	{
		// Cumulative chances are built only when an Animation is assigned. Example: chances 1 and
		// 3 give a total of 4 and bounds 0.25 and 1.0, so the second clip gets three quarters of
		// the draws.
		if (m_animation)
		{
			float 	total = 0.0f;
			foreach( RandomAnim ra in m_idleAnims )
			{
				total += ra.m_chance;
			}
			float sum = 0.0f;
			foreach( RandomAnim ra in m_idleAnims )
			{
				sum += ra.m_chance / total;
				ra.NormalisedCumulativeChance = sum;
			}
		}
		
		m_animationState = new AnimationState[(int)State.Count];
	}

	/// <summary>
	/// Only records the requested state; nothing plays until the next FixedUpdate. Score and Miss
	/// are accepted only from Idle, and a repeated StartWindUp while winding up is ignored, while
	/// Shoot and HighScore always replace the queued state.
	/// </summary>
	public void SendEvent(Event e)
	{
		
		
		switch ( e)
		{
		
		case Event.Shoot:
			m_nextState = State.Shoot;
			break;
		case Event.StartWindUp:
			if ( m_state != State.WindUp )
			{
				m_nextState = State.WindUp;
			}
			break;
		case Event.Score:
			if ( m_state == State.Idle)
			{
				m_nextState = State.Score;
			}
			break;
		
		case Event.Miss:
			if ( m_state == State.Idle)
			{
				m_nextState = State.Miss;
			}
			break;
		
		case Event.HighScore:
			m_nextState = State.HighScore;
			break;
		
		}
		
	}
	
	void FixedUpdate()
	{
		// Captured before any transition below, which the Idle transition checks; it is read again
		// after them, so the end-of-frame checks look at the clip of the state now current.
		AnimationState 	currentState = m_animationState[ (int) m_state]; 
		
		if ( m_nextState != m_state)
		{
			switch ( m_nextState )
			{
			case State.WindUp:
				m_animation.CrossFade(m_windUpAnimation.name, m_toWindUpBlendTime);
				m_animationState[(int)State.WindUp] = m_animation[m_windUpAnimation.name];
				// Speed zero stops the clip advancing by itself, so the pose follows m_windUp,
				// which is written to normalizedTime at the end of each step.
				m_animationState[(int)State.WindUp].normalizedSpeed = 0.0f;
				m_state = State.WindUp;
				if (m_stateChangedDelegate != null)
				{
					m_stateChangedDelegate( m_state);
				}
				break;
				
			case State.Shoot:
				// Example: with the default threshold of 0.5, a wind-up of 0.6 picks the high shot
				// and a wind-up of 0.5 picks the low one.
				AnimationClip 	shootAnim = (WindUp > m_shootHighThreshold)? m_shootHighAnimation: m_shootLowAnimation;
				m_animation.CrossFade(shootAnim.name, m_toShootBlendTime);
				m_animationState[(int)State.Shoot] = m_animation[shootAnim.name];
				// Restarting at time zero makes a repeated shot play from the start even if the
				// same clip is still fading.
				m_animationState[(int)State.Shoot].time = 0.0f;
				m_animationState[(int)State.Shoot].normalizedSpeed = ShootSpeed;
				m_state = State.Shoot;
				if (m_stateChangedDelegate != null)
				{
					m_stateChangedDelegate( m_state);
				}
				// Queues Idle at once; the Idle case below then holds off until the shot clip is
				// nearly over.
				m_nextState = State.Idle;
				break;
				
			case State.Idle:
				if( currentState != null && currentState.enabled)
				{
					// Switches only once the remaining time is under the blend time, so the fade
					// ends with the clip. Example: length 1.0, time 0.85 and blend 0.2 leave 0.15,
					// which switches; at time 0.7 it waits another step.
					if ( currentState.length - currentState.time < m_toIdleBlendTime)
					{
						AnimationClip 	idleAnim = (m_hotBall && Random.Range( 0.0f, 1.0f ) > 0.5f)? m_hotBallAnimation: SelectIdle().m_name;
						m_animation.CrossFade(idleAnim.name, m_toIdleBlendTime);
						m_animationState[(int)State.Idle] = m_animation[idleAnim.name];
						m_state = State.Idle;
						if (m_stateChangedDelegate != null)
						{
							m_stateChangedDelegate( m_state);
						}
					}
				}
				else	// Catch the case where the current state is missing or no longer enabled
				{
					// With no enabled clip to blend from, the idle clip starts through Play with
					// no fade.
					AnimationClip 	idleAnim = (m_hotBall && Random.Range( 0.0f, 1.0f ) > 0.5f)? m_hotBallAnimation: SelectIdle().m_name;
					m_animation.Play(idleAnim.name);
					m_animationState[(int)State.Idle] = m_animation[idleAnim.name];
					m_state = State.Idle;
					if (m_stateChangedDelegate != null)
					{
						m_stateChangedDelegate( m_state);
					}
				}
				break;
				
			case State.Score:
				m_animation.CrossFade(m_scoreAnimation.name, m_toScoreBlendTime);
				m_animationState[(int)State.Score] = m_animation[m_scoreAnimation.name];
				m_state = State.Score;
				// Score and Miss are entered without notifying the delegate; the listener next
				// hears of the Idle that follows.
				m_nextState = State.Idle;
				break;
				
			case State.Miss:
				m_animation.CrossFade(m_missAnimation.name, m_toMissBlendTime);
				m_animationState[(int)State.Miss] = m_animation[m_missAnimation.name];
				m_state = State.Miss;
				m_nextState = State.Idle;
				break;
				
			case State.HighScore:
				m_animation.CrossFade(m_highScoreAnimation.name, m_toHighScoreBlendTime);
				m_animationState[(int)State.HighScore] = m_animation[m_highScoreAnimation.name];
				m_state = State.HighScore;
				m_nextState = State.Idle;
				if (m_stateChangedDelegate != null)
				{
					m_stateChangedDelegate( State.Shoot);
				}
				break;
			}
			currentState = m_animationState[ (int) m_state];
		}
		
		// A state never entered (null) counts as finished, as does a clip that has stopped and
		// been disabled.
		bool	currentStateOver = (currentState != null)? !currentState.enabled: true;
		
		if ( stateName != null)
		{
			if ( currentStateOver)
			{
				stateName.Text = m_state.ToString() + " (finished)";
			}
			else
			{
				stateName.Text = m_state.ToString();
			}
		}
		
		if ( nextStateName)
		{
			nextStateName.Text = m_nextState.ToString();
		}

		if ( windUpDisplay != null)
		{
			windUpDisplay.Text = m_windUp.ToString(".00");
		}
		
		if ( animStateDisplay != null)
		{
			string	str = string.Empty;
			// Enumerating the Animation yields each of its AnimationStates, so the text lists
			// every clip, not just the current one.
			foreach( AnimationState state in m_animation)
			{
				str += state.name + " enabled :" + state.enabled + " time: " + state.time.ToString("0.00") + " weight: " + state.weight.ToString("0.00") + "\n";
			}
			animStateDisplay.Text = str;
		}
		
		switch ( m_state )
		{
		case State.Idle:
			// Keeps idling by drawing a fresh weighted clip whenever the stored idle clip has
			// stopped.
			if ( currentStateOver)
			{
				AnimationClip 	idleAnim = (m_hotBall && Random.Range( 0.0f, 1.0f ) > 0.5f)? m_hotBallAnimation: SelectIdle().m_name;
				m_animation.CrossFade(idleAnim.name, m_toIdleBlendTime);
				m_animationState[(int)m_state] = m_animation[idleAnim.name];
			}
			break;
			
		case State.WindUp:
			// Example: a wind-up of 0.5 holds the pose halfway through the wind-up clip.
			currentState.normalizedTime = m_windUp;
			break;
			
		case State.Shoot:
			break;
		}
		
		
	}
	
	/// <summary>
	/// Returns the first entry whose cumulative bound lies strictly above the draw, walking the
	/// bounds in order. Example: bounds 0.25 and 1.0 with a draw of 0.6 skip the first entry and
	/// return the second. A draw landing exactly on a bound, or at 0, matches nothing and the last
	/// entry is returned; an empty array returns null.
	/// </summary>
	private RandomAnim	SelectIdle()
	{
		float	rand = Random.Range( 0.0f, 1.0f );
		
		// Make semi-random selection according to the predefined chances attached to idle animations
		
		float	accum = 0.0f;
		RandomAnim	current = null;
		
		for (int i = 0; i < m_idleAnims.Length; i++)
		{
			current = m_idleAnims[i];

			if ( rand > accum && rand < current.NormalisedCumulativeChance)
			{
				break;
			}
			accum = current.NormalisedCumulativeChance;
		}
		return current;
	}
	
}
