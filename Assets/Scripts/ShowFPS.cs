using UnityEngine;

public class ShowFPS : MonoBehaviour
{
	public	float	updateInterval = 0.5F;
	private float 	accum;
	private int 	frames;
	private float 	timeleft; 
	
	public	SpriteText	text;
	
	// Use this for initialization
	void Start()
	{
		timeleft = updateInterval;
		
		if (!text)
		{
			text = (SpriteText) GetComponent( typeof(SpriteText));
		}
	}

	// Update is called once per frame
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Sums instantaneous rates scaled by timeScale; a zero deltaTime gives infinity.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0f && text)
		{
			text.Text = (accum/frames).ToString("f2");
			text.Text += " fps";
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		} 
	}
}
