using UnityEngine;

/// <summary>
/// Ball. A thrown basketball: it plays its woosh, counts the rim and backboard contacts, and tells
/// the GameManager once how the throw ended, a score when it drops down through the Net or a miss
/// when its time runs out.
/// </summary>
[RequireComponent(typeof (Rigidbody))]
public class Ball : MonoBehaviour
{
	/// <summary>
	/// The ball mode this ball pays out when it scores.
	/// </summary>
	public GameManager.BallMode m_mode;

	/// <summary>
	/// The woosh sounds by shot level: 0 weak, 1 good, 2 best.
	/// </summary>
	public AudioClip[] m_wooshes;

	/// <summary>
	/// Seconds of fixed-step time after the throw before an unscored ball counts as a miss.
	/// </summary>
	public float m_lifeTime = 4f;

	/// <summary>
	/// Seconds a scored ball lives on so it can fall through the net.
	/// </summary>
	public float m_scoredLifeTime = 1f;

	bool m_thrown;
	bool m_reported;
	bool m_bank;
	int m_rimHits;
	float m_age;
	Vector3 m_lastPosition;

	/// <summary>
	/// Called by the Player as the ball leaves the hand; scoring is tested from here on.
	/// </summary>
	public void OnThrow()
	{
		m_thrown = true;
		m_age = 0f;
		m_lastPosition = transform.position;
	}

	/// <summary>
	/// Plays the woosh for the given level (0, 1 or 2) when there is a clip for it.
	/// </summary>
	public void PlayWoosh(int level)
	{
		if (m_wooshes == null || level < 0 || level >= m_wooshes.Length)
		{
			return;
		}

		if (m_wooshes[level] != null && audio != null)
		{
			audio.PlayOneShot(m_wooshes[level]);
		}
	}

	/// <summary>
	/// Tests for a drop through the net since the last step, and for the end of the ball's time.
	/// </summary>
	void FixedUpdate()
	{
		if (!m_thrown || m_reported)
		{
			return;
		}

		Vector3 position = transform.position;

		if (Net.Instance != null)
		{
			Vector3 net = Net.Instance.transform.position;

			// Only a downward crossing of the rim height counts, so a ball going up through the
			// hoop from below does not score.
			if (m_lastPosition.y > net.y && position.y <= net.y)
			{
				// The point where the path crossed the rim height, between the two steps.
				float t = (m_lastPosition.y - net.y) / (m_lastPosition.y - position.y);
				float x = m_lastPosition.x + (position.x - m_lastPosition.x) * t - net.x;
				float z = m_lastPosition.z + (position.z - m_lastPosition.z) * t - net.z;

				// The net's scale is doubled by the Exploding bonus, which widens the hoop.
				float radius = Net.Instance.radius * Net.Instance.transform.lossyScale.x;

				if (x * x + z * z <= radius * radius)
				{
					GameManager.ShotType type = GameManager.ShotType.Swish;
					if (m_bank)
					{
						type = GameManager.ShotType.Bank;
					}
					else if (m_rimHits > 0)
					{
						type = GameManager.ShotType.Hoop;
					}

					Report(type);
					Destroy(gameObject, m_scoredLifeTime);
					return;
				}
			}
		}

		m_lastPosition = position;

		m_age += Time.deltaTime;
		if (m_age >= m_lifeTime)
		{
			Report(GameManager.ShotType.Miss);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Counts the backboard and rim contacts of a thrown ball.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if (!m_thrown || m_reported || collision.gameObject == null)
		{
			return;
		}

		string other = collision.gameObject.name;

		if (other == "Backboard")
		{
			m_bank = true;
		}
		else if (other == "Rim")
		{
			m_rimHits++;
		}
	}

	/// <summary>
	/// Tells the GameManager how the throw ended, once only.
	/// </summary>
	void Report(GameManager.ShotType type)
	{
		if (m_reported)
		{
			return;
		}
		m_reported = true;

		if (GameManager.Instance != null)
		{
			GameManager.Instance.BallCallback(type, m_rimHits, m_mode);
		}
	}
}
