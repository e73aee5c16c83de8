/*
 * Exposes an object's GameObject and a settable array of TextureAnim states.
 */
using UnityEngine;

public interface ISpriteAnimatable
{
	/// <summary>
	/// A MonoBehaviour implementer satisfies this through its inherited gameObject property.
	/// </summary>
	GameObject gameObject { get ;}
	
	TextureAnim[] States
	{
		get ;
		set ;
	}
}
