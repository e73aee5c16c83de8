/*
 * Keeps a toggle button matched to an integer preference. Awake shows On when the stored value is
 * 1, and every change the user makes writes back 1 or 0.
 */
using UnityEngine;

[RequireComponent(typeof (UIStateToggleBtn))]
public class PesistantToggle : MonoBehaviour 
{
	public string preferenceKey;

	public int unsetDefault;

	UIStateToggleBtn button;
	
	void Awake () 
	{
		button = GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;
		
		// When the key is missing, unsetDefault decides the state; any value other than 1 shows
		// Off.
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
		PlayerPrefs.SetInt(preferenceKey, (button.StateName == "On") ? 1 : 0);
	}
	
	void Start () 
	{
	}
}
