using UnityEngine;
using Xunit;

public class PartsTests
{
	// The locked player's "#23 RAY" in its colours; a status replaces it until the next Set.
	[Fact]
	public void PlayerNameShowsNumberAndNameInColoursAndStatusUntilSetAgain()
	{
		Scenes.Ticket t = Play.Locked("Easy");
		string name = "RGBA(1.000, 0.920, 0.016, 1.000)#23 RGBA(1.000, 1.000, 1.000, 1.000)RAY";
		Assert.Equal(name, t.playerName.Text);
		Input.SetKey(KeyCode.P, true);
		Host.Frame(Play.Step);
		Input.SetKey(KeyCode.P, false);
		Assert.Equal("RGBA(1.000, 0.000, 0.000, 1.000)PAUSED", t.playerName.Text);
		t.game.Resume();
		Assert.Equal(name, t.playerName.Text);
	}

	// Bringing a panel in switches its target on, dismissing it off; the mirror takes the negated position.
	[Fact]
	public void PanelsSwitchTheirTargetsAndMirrorKeepsTheNegatedPosition()
	{
		Scenes.Title t = Play.Title();
		Play.For(0.1f);
		t.panels.BringIn(t.scores);
		Assert.True(t.backdrop.m_target.active);
		t.panels.BringIn(t.settings);
		Assert.False(t.backdrop.m_target.active);
		Assert.True(t.mirror.m_target.gameObject.active);
		t.settings.transform.localPosition = new Vector3(1f, 2f, 3f);
		Host.Frame(Play.Step);
		Assert.Equal(new Vector3(-1f, -2f, -3f), t.mirror.m_target.localPosition);
		t.panels.MoveBack();
		Assert.False(t.mirror.m_target.gameObject.active);
		Assert.True(t.backdrop.m_target.active);
	}

	// The spinner turns 0.1 rad/s, a spinning body is pushed sideways, the FPS text shows the rate after 0.5 s.
	[Fact]
	public void RotateSpinsPerSecondMagnusPushesSidewaysAndFpsShowsTheRate()
	{
		Scenes.Ticket t = Play.Ticket("Easy");
		t.tracker.LastTracked = t.marker;
		GameObject go = new GameObject("Spinning ball");
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.velocity = new Vector3(0f, 0f, 1f);
		body.angularVelocity = new Vector3(0f, 1f, 0f);
		go.AddComponent<PhysicsMagnus>();
		Play.For(0.4f);
		Assert.Equal("", t.fps.Text);
		float x = t.spinner.transform.localEulerAngles.x;
		Play.For(0.6f);
		Assert.Equal("50.00 fps", t.fps.Text);
		Assert.True(body.velocity.x > 0f);
		Assert.Equal(0f, body.velocity.y);
		Assert.Equal(3.44f, t.spinner.transform.localEulerAngles.x - x, 2);
	}

	// Init reads the bridge's fix (0s) and dates its time from the epoch plus the offset.
	[Fact]
	public void LocationInitReadsTheFixAndOffsetsItsTimeFromTheEpoch()
	{
		Play.Title();
		LocationManager l = new GameObject("Location").AddComponent<LocationManager>();
		l.Init();
		Assert.Equal(new System.DateTime(1970, 1, 1).AddSeconds(1302246076), l.Date);
		Assert.Equal(0f, l.Latitude);
		Assert.Equal(0f, l.Longitude);
		Assert.Equal(0f, l.Accuracy);
	}
}
