/*
 * Reads a coarse location once through an Android Java class and caches the latitude, longitude,
 * accuracy and a timestamp behind read-only properties; until Init runs they hold default values.
 */
using System;
using UnityEngine;

public class LocationManager : MonoBehaviour
{
	private float latitude;
	private float longitude;
	private float accuracy;

	private DateTime date;

	public float Latitude
	{
		get { return latitude;  }
	}

	public float Longitude
	{
		get { return longitude;  }
	}

	public float Accuracy
	{
		get { return accuracy;  }
	}

	public DateTime Date
	{
		get { return date;  }
	}

	public void Init()
	{
		using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			// The current Unity activity is handed to the Java side's Init, which is called before
			// any of the getters.
			using(AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
				AndroidJavaClass LocationUpdater = new AndroidJavaClass ("com.ObsaRio.BrivanoAR.CoarseLocation");

				LocationUpdater.CallStatic ("Init", obj_Activity);

				latitude = LocationUpdater.CallStatic<float>("GetLatitude");
				longitude = LocationUpdater.CallStatic<float>("GetLongitude");
				accuracy = LocationUpdater.CallStatic<float>("GetAccuracy");

				float time = LocationUpdater.CallStatic<float>("GetTime");
				LocationUpdater.Dispose();
				// The Java time value is shifted by a fixed number of seconds and then added to
				// the Unix epoch (midnight, 1 January 1970) to form Date.
				double secondsSinceEpoch = time + 1302246076.0;

				date = new DateTime (1970, 1, 1, 0, 0, 0, 0);
				date = date.AddSeconds (secondsSinceEpoch);
			}
		}
	}
}
