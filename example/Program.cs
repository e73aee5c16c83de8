using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: plays the engine's, the camera's and the player's part through both scenes.
/// Usage: Example [Easy|Medium|Hard] [strength ...], e.g. Example Medium 0.5 0.5 0.1
/// </summary>
public static class Program
{
	const float Step = 0.02f;

	static UIPanelBase s_shown;

	public static void Main(string[] args)
	{
		string difficulty = args.Length > 0 ? args[0] : "Medium";
		PlayerPrefs.DeleteAll();
		Scenes.StartApp();

		// Title: splashes, then the EULA on a first run.
		Scenes.Title title = Scenes.title;
		RunUntil(() => title.panels.CurrentPanel == title.eula, 10f);
		title.menu.AcceptEula();
		title.panels.BringIn(title.main);
		Frames(1);

		// Pick the difficulty through the menu and load the game.
		title.menu.gameObject.SendMessage("Play" + difficulty, null);
		title.menu.LoadLevelTicket();
		Frames(1);

		// Hold the marker in the camera's view until the court has unfolded and the player holds a ball.
		Scenes.Ticket ticket = Scenes.ticket;
		ticket.tracker.LastTracked = ticket.marker;
		RunUntil(() => false, 7f);
		Console.WriteLine("player: " + ticket.playerName.Text);

		for (int i = 1; i < args.Length; i++)
		{
			float strength = float.Parse(args[i], CultureInfo.InvariantCulture);
			ticket.slider.Touch(POINTER_INFO.INPUT_EVENT.PRESS);
			Frames(5);
			ticket.slider.Value = strength;
			Frames(5);
			ticket.slider.Touch(POINTER_INFO.INPUT_EVENT.RELEASE);
			RunUntil(() => ticket.score.Text.StartsWith("+") || CountBalls() == 0, 6f);
			Console.WriteLine("shot " + args[i] + ": " + (ticket.score.Text.StartsWith("+") ? "scored " + ticket.score.Text : "missed") + ", time " + ticket.time.Text);
			RunUntil(() => CountBalls() == 1 && !ticket.score.Text.StartsWith("+"), 6f);
			Console.WriteLine("score " + ticket.score.Text + ", time " + ticket.time.Text);
		}

		// Let the clock run out, then open the round's results; the first press starts a round, so none ran without shots.
		if (args.Length > 1)
		{
			RunUntil(() => ticket.panels.CurrentPanel == ticket.game.gameOverPanel, 40f);
			Console.WriteLine("final score " + ticket.score.Text + ", time " + ticket.time.Text);
			ticket.game.Results();
			Frames(1);
			PrintStats("results", ticket.stats);
			RunUntil(() => false, 3f);
		}
		else
		{
			Console.WriteLine("no round played: no shot strength given");
		}

		// Back to the title, straight to the main menu, and the best scores of that difficulty.
		ticket.game.Exit();
		Frames(2);
		title = Scenes.title;
		RunUntil(() => title.panels.CurrentPanel == title.main, 1f);
		title.panels.BringIn(title.scores);
		Frames(1);
		title.menu.gameObject.SendMessage("Show" + difficulty, null);
		PrintStats("best " + difficulty, title.stats);
		Console.WriteLine("rounds played: " + PlayerPrefs.GetInt("Sessions"));
	}

	/// <summary>
	/// Runs frames until done says so or seconds have passed, printing each panel as it comes in.
	/// </summary>
	static void RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += Step)
		{
			Frames(1);
		}
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Frame(Step);
			UIPanelManager[] managers = (UIPanelManager[])UnityEngine.Object.FindSceneObjectsOfType(typeof(UIPanelManager));
			UIPanelBase shown = managers.Length > 0 ? managers[0].CurrentPanel : null;
			if (shown != null && shown != s_shown)
			{
				Console.WriteLine("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s] panel: " + shown.gameObject.name);
			}
			s_shown = shown;
		}
	}

	static int CountBalls()
	{
		return UnityEngine.Object.FindSceneObjectsOfType(typeof(Ball)).Length;
	}

	static void PrintStats(string heading, SessionStatsDisplay d)
	{
		string line = heading + ": score " + d.m_score.Text + ", shot " + d.m_ballsShot.Text + ", in " + d.m_ballsIn.Text + ", best combo " + d.m_maxCombo.Text + ", rim hits " + d.m_rimHits.Text;
		foreach (SessionStatsDisplay.StatToTextBind bind in d.m_shotTypeBindings)
		{
			line += ", " + bind.type + " " + bind.spriteText.Text;
		}
		Console.WriteLine(line + (d.m_scoreRecord.active ? " (new best score)" : ""));
	}
}
