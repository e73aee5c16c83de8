using System;
using UnityEngine;

/// <summary>
/// Plays the host's part for the tests, as the example program does: starts the scenes it builds, runs frames,
/// holds the marker and works the slider.
/// </summary>
static class Play
{
	public const float Step = 0.02f;

	/// <summary>
	/// A fresh run of the app with empty preferences: the title scene, before its first frame.
	/// </summary>
	public static Scenes.Title Title()
	{
		PlayerPrefs.DeleteAll();
		Scenes.StartApp();
		return Scenes.title;
	}

	/// <summary>
	/// The ticket scene loaded for a difficulty, before its first frame.
	/// </summary>
	public static Scenes.Ticket Ticket(string difficulty)
	{
		PlayerPrefs.DeleteAll();
		Scenes.StartApp();
		PlayerPrefs.SetString("Difficulty", difficulty);
		Application.LoadLevel("ticket");
		Host.Frame(Step);
		return Scenes.ticket;
	}

	/// <summary>
	/// The ticket scene with the marker held in view until the player holds a ball of the first mode.
	/// </summary>
	public static Scenes.Ticket Locked(string difficulty)
	{
		Scenes.Ticket ticket = Ticket(difficulty);
		ticket.tracker.LastTracked = ticket.marker;
		For(6f);
		return ticket;
	}

	/// <summary>
	/// Presses the shoot slider, drags it to strength and lets go.
	/// </summary>
	public static void Shoot(Scenes.Ticket ticket, float strength)
	{
		ticket.slider.Touch(POINTER_INFO.INPUT_EVENT.PRESS);
		For(0.1f);
		ticket.slider.Value = strength;
		ticket.slider.Touch(POINTER_INFO.INPUT_EVENT.RELEASE);
	}

	public static Player Player()
	{
		return (Player)UnityEngine.Object.FindSceneObjectsOfType(typeof(Player))[0];
	}

	public static int Balls()
	{
		return UnityEngine.Object.FindSceneObjectsOfType(typeof(Ball)).Length;
	}

	/// <summary>
	/// Runs frames for seconds of game time.
	/// </summary>
	public static void For(float seconds)
	{
		Until(() => false, seconds);
	}

	/// <summary>
	/// Runs frames until done or seconds have passed; whether done.
	/// </summary>
	public static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds - 0.001f; t += Step)
		{
			if (done())
			{
				return true;
			}
			Host.Frame(Step);
		}
		return done();
	}
}
