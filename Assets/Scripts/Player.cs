using UnityEngine;

/// <summary>
/// A Player.  These are instantiated by the level or a kiosk manager.
/// Holds the logic to control the animator and trajectories for the ball.
/// Also allows the user to aim and shoot.
/// </summary>
[RequireComponent(typeof (PlayerAnimControler))]
public class Player : MonoBehaviour 
{
    /// <summary>
    /// The name.
    /// </summary>
	public string m_name;

    /// <summary>
    /// The number.
    /// </summary>
	public int m_number;
		
    /// <summary>
    /// The ball attach transform. This is the location to attach the ball for release.
    /// </summary>
	public Transform m_ballAttachTransform;
    
    /// <summary>
    /// The target.
    /// </summary>
	public Transform m_target;

    /// <summary>
    /// The shoot slider.  Used for the kiosk only.
    /// </summary>
	public UISlider m_shootSlider;

    /// <summary>
    /// The animation state machine.
    /// </summary>
	public PlayerAnimControler m_animationStateMachine;

    /// <summary>
    /// The ball prefab.
    /// </summary>
	Ball m_ballPrefab;

    /// <summary>
    /// The delegate that will get called when a shot has been taken.
    /// </summary>
	EmptyCallback m_shotTaken;

    /// <summary>
    /// The delegate that will get called when a new ball is needed.
    /// </summary>
	NextBallCallback m_nextBall;

    /// <summary>
    /// The delegate that will get called when to move to the next player position.
    /// </summary>
	EmptyCallback m_nextPosition;

    /// <summary>
    /// The strength of the shot current shot.
    /// When using shot mode relative, this will mearly be a modifier to the base trajectory calculation.
    /// When using shot mode absolute, this is the shot power.
    /// </summary>
	float m_strength;

    /// <summary>
    /// The range of the shot. This is used when calulating the shot score. This is only used for Absolute power.
    /// </summary>
	float m_strengthRange;

    /// <summary>
    /// The deadzone of the shot. This is used when calulating the shot score. only used for Absolute power.
    /// </summary>
	float m_strengthDeadzone;

    /// <summary>
    /// The sweet spot of the shot. This is used when calulating the shot score.  
    /// Used for relative mode.
    /// </summary>
	float m_sweetSpot;

    /// <summary>
    /// The max shot strength offset. This is used when calulating the shot score. only used for Relative power.
    /// </summary>
	float m_maxStrengthOffset;

    /// <summary>
    /// The falloff power of the power curve. This is used when calulating the shot score. only used for Relative power.
    /// </summary>
	float m_falloffPower;

    /// <summary>
    /// The shot strength mode.  Controls if the power has relative curve or absolute power lerp.
    /// </summary>
	public ShotStrengthMode m_shotStrengthMode;
	
	Ball m_ball;

    /// <summary>
    /// The ball release delay.  This time is how long to wait until releasing the ball.  
    /// This gives time for the animation to line up appropriatel.
    /// </summary>
	public float m_ballReleaseDelay = 0.1f;

    /// <summary>
    /// The spawn ball delay. This control how long it takes to spawn a new ball after a ball has been released.
    /// </summary>
	public float m_spawnBallDelay = 0.2f;

    /// <summary>
    /// The speed multiplier. This is used to increase shot speed of the animations.
    /// </summary>
	float m_speedMultiplier = 1;

    /// <summary>
    /// Gets or sets the speed multiplier and set the animation speed.
    /// </summary>
    /// <value>The speed multiplier.</value>
	public float SpeedMultiplier
	{
		get{ return m_speedMultiplier; }
		set
		{
			m_speedMultiplier = value;
			m_animationStateMachine.ShootSpeed = value;
		}
	}

    /// <summary>
    /// The minimum shot speed when using absolute shot power mode.
    /// </summary>
	public float m_minShotSpeed = 5;

    /// <summary>
    /// The max shot speed when using absolute shot power mode.
    /// </summary>
	public float m_maxShotSpeed = 15;

    /// <summary>
    /// The mass of a basketball.  This mass is used when doing trajectory calculations.
    /// </summary>
	public float m_basketBallMass = 0.591f;

    /// <summary>
    /// Gets or sets the prefab ball.  When the prefab is changed the active ball is destroyed and a new one is spawned.
    /// </summary>
    /// <value>The prefab ball.</value>
	public Ball BallPrefab
	{
		set{
			m_ballPrefab = value;
			m_animationStateMachine.HotBall = m_ballPrefab.m_mode == GameManager.BallMode.Fire;
			if(m_ball != null)
			{
				DestroyImmediate(m_ball.gameObject);
				SpawnBall();
			}
		}
	}

    /// <summary>
    /// A Setter for the Shot Taken delegate.
	/// </summary>
	/// <param name="val">Value.</param>
	public void SetShotTakenCallback(EmptyCallback val)
	{
		m_shotTaken = val;
	}

    /// <summary>
    /// A Setter for the Next Ball delegate.
	/// </summary>
	/// <param name="val">Value.</param>
	public void SetNextBallCallback(NextBallCallback val)
	{
		m_nextBall = val;
	}

    /// <summary>
    /// A Setter for the Next Position delegate.
	/// </summary>
	/// <param name="val">Value.</param>
	public void SetNextPositionCallback(EmptyCallback val)
	{
		m_nextPosition = val;
	}

    /// <summary>
    /// Awake and get the Animator State Machine component.
    /// </summary>
	void Awake ()
	{
		m_animationStateMachine = GetComponent<PlayerAnimControler>();
	}

    /// <summary>
    /// Set the local delegate for state changes.
    /// </summary>
	void Start()
	{
		m_animationStateMachine.SetStateChangedDelegate(AnimStateChanged);
	}

    /// <summary>
    /// Gets or sets the shoot slider.
    /// </summary>
    /// <value>The shoot slider.</value>
	public UISlider ShootSlider{
		get{ return m_shootSlider; }
		set{ m_shootSlider = value; }
	}

    /// <summary>
    /// Raises the shoot slider changed event.
    /// </summary>
    /// <param name="val">Value.</param>
	public void ShootSliderChanged(float val)
	{
		m_animationStateMachine.WindUp = val;
	}
	
    /// <summary>
    /// Handler for animator state changes.
    /// </summary>
    /// <param name="state">State.</param>
	public void AnimStateChanged(PlayerAnimControler.State state)
	{
		switch(state)
		{
			case PlayerAnimControler.State.Shoot:
				// This assumes m_shootSlider is set whenever a Shoot state is reached.
				UIScrollKnob knob = m_shootSlider.GetKnob ();
				if(knob != null && !knob.IsHidden())
				{
					knob.Hide(true);
				}
				if( m_shotTaken != null)
				{
					m_shotTaken();
				}
				break;
			case PlayerAnimControler.State.Idle:
				if(!HasBall )
				{
					// The delay lets the idle pose settle before the hand holds a new ball. The
					// position callback runs at once.
					Invoke("SpawnBall", m_spawnBallDelay );
					if(m_nextPosition != null)
					{
						m_nextPosition();
					}
				}
				break;
		}
	}

    /// <summary>
    /// Shoot the specified strength, range, deadzone, sweetSpot, maxStrengthOffset, falloffPower and back.
    /// The back is used to shoot with the net. This allows the player to face away from the net when releasing.
    /// </summary>
    /// <param name="strength">Strength.</param>
    /// <param name="range">Range.</param>
    /// <param name="deadzone">Deadzone.</param>
    /// <param name="sweetSpot">Sweet spot.</param>
    /// <param name="maxStrengthOffset">Max strength offset.</param>
    /// <param name="falloffPower">Falloff power.</param>
    /// <param name="back">If set to <c>true</c> back.</param>
	public void Shoot(float strength, float range, float deadzone, float sweetSpot, float maxStrengthOffset, float falloffPower, bool back)
	{
		// The animation starts now. The ball leaves the hand only after ReleaseBall is invoked, so
		// the parameters are stored first for that delayed call.
		m_animationStateMachine.SendEvent(back ? PlayerAnimControler.Event.HighScore : PlayerAnimControler.Event.Shoot);

		m_strength = strength;
		m_strengthRange = range;
		m_strengthDeadzone = deadzone;
		m_sweetSpot = sweetSpot;
		m_maxStrengthOffset = maxStrengthOffset;
		m_falloffPower = falloffPower;
		// The delay shrinks as the animation speeds up: with a multiplier of 2 it is 0.05 s. A
		// multiplier of zero would give an infinite delay.
		Invoke ("ReleaseBall", m_ballReleaseDelay/m_speedMultiplier );
	}

    /// <summary>
    /// Winds the player up to shoot.
    /// </summary>
	public void WindUp()
	{
		m_animationStateMachine.SendEvent(PlayerAnimControler.Event.StartWindUp);
	}

    /// <summary>
    /// Notify the player that the shot was scored.
    /// </summary>
	public void Score()
	{
		m_animationStateMachine.SendEvent(PlayerAnimControler.Event.Score);
	}

    /// <summary>
    /// Notify the player that the shot was missed.
    /// </summary>
	public void Miss()
	{
		m_animationStateMachine.SendEvent(PlayerAnimControler.Event.Miss);
	}

    /// <summary>
    /// Players the has high scored.  This will trigger an automatic shot for the super high score animation.
    /// </summary>
	public void HighScore()
	{
		Invoke ("AutoShootBall", 2);
	}

    /// <summary>
    /// An automatic shot for testing a high score.
    /// </summary>
	void AutoShootBall()
	{
		// Strength equals sweetSpot, so the relative offset is zero and the ball flies at the
		// optimal speed from behind.
		Shoot (1, 1, 0, 1, 1, 1, true);
	}

    /// <summary>
    /// Gets or sets the target. This is used for calulating the optimal trajectory arc.
    /// </summary>
    /// <value>The target.</value>
	public Transform Target{
		
		get{ return m_target; }
		set{ m_target = value; }
	}

    /// <summary>
    /// Test if the player has a ball.
    /// </summary>
    /// <value><c>true</c> if this instance has ball; otherwise, <c>false</c>.</value>
	public bool HasBall
	{
		get { return m_ball != null; }
	}

    /// <summary>
    /// Spawns the ball from the ball prefab. This will ask the BallQueue what kind of ball to spawn.
    /// </summary>
	public void SpawnBall()
	{
		// If the next-ball callback returns false, no ball is spawned and HasBall stays false.
		if(m_nextBall != null && !m_nextBall() ){
			return;
		}
		m_ball = Instantiate( m_ballPrefab ) as Ball;
		m_ball.transform.parent = m_ballAttachTransform;
		m_ball.transform.localPosition = Vector3.zero;
		m_ball.transform.localRotation = Quaternion.identity;
		m_ball.transform.localScale = Vector3.one;
	}

    /// <summary>
    /// Calculates the optimal shot parameters.
    /// </summary>
    /// <param name="optimalArcAngleDeg">Optimal arc angle degrees.</param>
    /// <param name="optimalSpeedMs">Optimal speed ms.</param>
    /// <param name="horizontalAngle">Horizontal angle.</param>
	void CalculateOptimalShotParameters(out float optimalArcAngleDeg, out float optimalSpeedMs, out float horizontalAngle)
	{
        // With no target, the arc aims at the world origin.
        Vector3 target = m_target != null ? m_target.position : Vector3.zero;

        // Vector from ball to target
        Vector3 displacement = target - m_ballAttachTransform.transform.position;

        Vector2 horizontal_displacement = new Vector2 ( displacement.x, displacement.z );
        float h = horizontal_displacement.magnitude;
        float y = displacement.y;

        horizontalAngle = Mathf.Atan2(displacement.x, displacement.z);

        // Calculate the optimal shot vector
        // This is adapted from:
        // http://stackoverflow.com/questions/4618143/how-to-calculate-a-parabolic-path-to-hit-a-vertical-target

        optimalArcAngleDeg = 45 + (90 - (Mathf.Rad2Deg * Mathf.Atan2(h, y))) / 2;
        // Minimum launch speed for that target. For h=4 and y=3 with g=9.81, it is
        // sqrt(9.81*(3+5)), about 8.86 m/s.
        optimalSpeedMs = Mathf.Sqrt(-Physics.gravity.y * (y + Mathf.Sqrt(y * y + h * h)));
	}

    /// <summary>
    /// Calculates the optimal force if there is no user interaction.
    /// </summary>
    /// <returns>The optimal force.</returns>
	Vector3 CalculateOptimalForce()
	{
        float horAngle;
        float arcAngle;
        float speed;

        CalculateOptimalShotParameters(out arcAngle, out speed, out horAngle);

        // The pitch tilts forward, and the yaw is turned 180 degrees and then negated so the
        // vector points from the ball toward the target.
        Vector3 shotVector = Quaternion.Euler(arcAngle, (Mathf.Rad2Deg * horAngle) + 180, 0) * Vector3.forward * -1;
        float ballMass = m_ball != null ? m_ball.rigidbody.mass : m_basketBallMass;
        // Speed times mass gives the impulse that produces this speed when it is applied with
        // ForceMode.Impulse.
        shotVector *= (speed * ballMass);
        return shotVector;
	}

    /// <summary>
    /// Raises the draw gizmos event used for debugging trajectories in the inspector.
    /// </summary>
	void OnDrawGizmos()
	{
        float horAngle;
        float arcAngle;
        float speed;

        CalculateOptimalShotParameters(out arcAngle, out speed, out horAngle);

        Vector3 shotVector = Quaternion.Euler(arcAngle, (Mathf.Rad2Deg * horAngle) + 180, 0) * Vector3.forward * -1;
        float ballMass = m_ball != null ? m_ball.rigidbody.mass : m_basketBallMass;
        shotVector *= (speed * ballMass);

        Gizmos.DrawLine( m_ballAttachTransform.transform.position, m_ballAttachTransform.transform.position + shotVector );
	}

    /// <summary>
    /// Shoot the ball using strength, range, deadzone, sweetSpot, maxStrengthOffset and falloffPower.
    /// </summary>
    /// <param name="strength">Strength.</param>
    /// <param name="range">Range.</param>
    /// <param name="deadzone">Deadzone.</param>
    /// <param name="sweetSpot">Sweet spot.</param>
    /// <param name="maxStrengthOffset">Max strength offset.</param>
    /// <param name="falloffPower">Falloff power.</param>
	public void ShootBall(float strength, float range, float deadzone, float sweetSpot, float maxStrengthOffset, float falloffPower)
	{
		if(m_ball)
		{
			// Releasing first makes the ball non-kinematic and detaches it; without that the
			// impulse would not move it.
			PhysicsDynamicProp physBall = m_ball.GetComponent(typeof(PhysicsDynamicProp)) as PhysicsDynamicProp;
			if(physBall)
			{
				physBall.Release();
			}
            float horAngle;
            float arcAngle;
            float speed;
            CalculateOptimalShotParameters(out arcAngle, out speed, out horAngle);

            float finalSpeed;
			if (m_shotStrengthMode == ShotStrengthMode.Relative) 
            {
                // Find the sweet spot range by calculatin the distance from the sweet
                // spot and dividing by the total range
                // The 2 factor is to make the range between -1 and 1, where 0 is a 
                // direct hit on the optimal shot
                float distFromSweetSpot = (strength - sweetSpot) * 2;
                float sweetRange = distFromSweetSpot * range;

                // Divide by the deadzone measure to normalize to 0 and 1
                float boundedRange = Mathf.Clamp((Mathf.Abs(sweetRange) - deadzone) / (range - deadzone), 0, 1);
                // Apply the falloff factor using a curve
                // The largest influence is when the shot is at the sweet spot, 
                // and close to the deadzone
                float boundedPower = Mathf.Pow(boundedRange, falloffPower);

                // The final result is the percentage of the offset multiplied by the
                // maximum
                float strengthOffset = 1 + ((boundedPower * maxStrengthOffset) * Mathf.Sign(sweetRange));

                finalSpeed = speed * strengthOffset;
            }
			else 
            {
				// Lerp clamps strength to 0..1, so the defaults give 5 to 15 m/s, and 0.5 gives
				// 10.
				finalSpeed = Mathf.Lerp(m_minShotSpeed, m_maxShotSpeed, strength);
			}

            Vector3 shotVector = Quaternion.Euler(arcAngle, (Mathf.Rad2Deg * horAngle) + 180, 0) * Vector3.forward * -1;
			shotVector *= (finalSpeed * m_ball.rigidbody.mass);
			
			m_ball.rigidbody.AddForce(shotVector, ForceMode.Impulse);
			m_ball.OnThrow();
			
			// The woosh level follows sweetSpot and not the shot's strength: above 0.5 gives 2,
			// above 0.2 gives 1, and anything else gives 0.
			if(sweetSpot > 0.2f){
				if(sweetSpot > 0.5f){
					m_ball.PlayWoosh(2);
				}else{
					m_ball.PlayWoosh(1);
				}
			}else{
				m_ball.PlayWoosh(0);
			}
			
			// Clearing the ball makes HasBall false, which lets the Idle state spawn the next one.
			m_ball = null;
		}
	}

    /// <summary>
    /// A delayed release of the ball to line up the animation properly with when the hand actually releases the ball.
    /// </summary>
	void ReleaseBall()
	{
        ShootBall(m_strength, m_strengthRange, m_strengthDeadzone, m_sweetSpot, m_maxStrengthOffset, m_falloffPower);
	}

    /// <summary>
    /// Shot strength mode. Relative has a scoring curve for power, Absolute is a direct lerp between the two 
    /// absolute power bounds.
    /// </summary>
    public enum ShotStrengthMode
	{
		Relative,
		Absolute,
	};

    /// <summary>
    /// Next ball callback for the player to ask for a new ball for spawning.
    /// </summary>
	public delegate bool NextBallCallback();
}
