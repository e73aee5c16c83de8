/*
 * Saves a toggle button's On/Off state as a 1 or 0 preference and also tells every SFXMuter in the
 * scene whether to mute.
 */
using UnityEngine;

[RequireComponent(typeof (UIStateToggleBtn))]
public class SFXToggle : MonoBehaviour 
{
	public string preferenceKey;

	public int unsetDefault;
	
	UIStateToggleBtn button;

	void Awake () 
	{
		button = GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;

		if(PlayerPrefs.GetInt(preferenceKey, unsetDefault) == 1)
		{
			button.SetToggleState("On");
		}
		else
		{
			button.SetToggleState("Off");
		}
		
		button.SetValueChangedDelegate(ValueChanged);
	}

	public void ValueChanged(IUIObject obj)
	{
		int val = (button.StateName == "On") ? 1 : 0;
		PlayerPrefs.SetInt(preferenceKey, val);
	
		// The muters are looked up on each change, so only those in the scene at that moment are
		// reached.
		SFXMuter[] sfxMuters = GameObject.FindSceneObjectsOfType (typeof(SFXMuter)) as SFXMuter[];

		foreach(SFXMuter muter in sfxMuters)
		{
			// Off (0) passes true to Change, and On passes false.
			muter.Change (val==0);
		}
	}
}
