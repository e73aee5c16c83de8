using UnityEngine;

/// <summary>
/// The button is passed in, so one handler can serve several buttons.
/// </summary>
public interface IVirtualButtonEventHandler
{
    /// <summary>
    /// Implementation of to be invoked by Virtual button when it is pressed.
    /// </summary>
    void OnButtonPressed(VirtualButtonBehaviour vb);

    /// <summary>
    /// Implementation of to be invoked by Virtual Button when it is release
    /// </summary>
    /// <param name="vb"></param>
    void OnButtonReleased(VirtualButtonBehaviour vb);

}
