/*
 * Holds a Player reference and a Material, set in the Unity inspector, with no behaviour of its
 * own.
 */
using UnityEngine;

public class SpawnPlayer : MonoBehaviour {

	public Player m_player;
	
	public Material m_ticketFull;
}
