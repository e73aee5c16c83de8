// The Android plugin LocationManager calls: the last coarse (network) location fix, as floats.
package com.ObsaRio.BrivanoAR;

import android.app.Activity;
import android.content.Context;
import android.location.Location;
import android.location.LocationManager;

public class CoarseLocation
{
	/** Seconds LocationManager.cs adds back to GetTime, so the time fits a float. */
	private static final long TIME_OFFSET = 1302246076L;

	/** The fix read by Init, or null when there is none. */
	private static Location s_location;

	/** Reads and keeps the last known fix of the network location provider. */
	public static void Init(Activity activity)
	{
		s_location = null;
		LocationManager manager = (LocationManager) activity.getSystemService(Context.LOCATION_SERVICE);
		if (manager == null)
		{
			return;
		}
		try
		{
			s_location = manager.getLastKnownLocation(LocationManager.NETWORK_PROVIDER);
		}
		catch (SecurityException e)
		{
			// No coarse-location permission: no fix.
		}
		catch (IllegalArgumentException e)
		{
			// No network provider on this device: no fix.
		}
	}

	public static float GetLatitude()
	{
		return s_location != null ? (float) s_location.getLatitude() : 0f;
	}

	public static float GetLongitude()
	{
		return s_location != null ? (float) s_location.getLongitude() : 0f;
	}

	public static float GetAccuracy()
	{
		return s_location != null ? s_location.getAccuracy() : 0f;
	}

	/** The fix time in seconds since the epoch, less TIME_OFFSET. */
	public static float GetTime()
	{
		return s_location != null ? (float) (s_location.getTime() / 1000L - TIME_OFFSET) : 0f;
	}
}
