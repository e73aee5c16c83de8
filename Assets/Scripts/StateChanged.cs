/// <summary>
/// Delegate type for callbacks that receive a PlayerAnimControler.State and return nothing.
/// </summary>
public delegate void StateChanged	(PlayerAnimControler.State state);
