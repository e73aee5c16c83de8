using UnityEngine;

/// <summary>
/// Both the previous and new status are passed, so an implementer can react to a transition such as
/// a target being found or lost, not only to the current state.
/// </summary>
public interface ITrackableEventHandler
{
    /// <summary>
    /// Implementation of to be invoked by Trackable whenever the tracking state changes.
    /// </summary>
    void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus);
}

/// <summary>
/// Errors arrive in two forms: an initialization error code, or a runtime flag that can also be
/// reported as false.
/// </summary>
public interface IQCARErrorHandler
{
    /// <summary>
    /// Implementation of IQCARErrorHandler that will be triggered in the
    /// event of an initialization error in a natively driven behaviour.
    /// When this method is triggered the error flag will be set.  If
    /// desired, use this callback to handle the given error otherwise the
    /// user should test for the error state.
    /// </summary>
    /// <param name="errorCode">This will be set to the initialization error
    /// that occured</param>
    void SetErrorCode(TrackerBehaviour.InitError errorCode);


    /// <summary>
    /// Implementation of IQCARErrorHandler that will be triggered in the event
    /// of an error of any kind in a previously initialized natively driven
    /// behaviour.  This could occur as a result of a QCAR runtime error.  When
    /// this method is triggered the error flag will be set.  If desired, use
    /// this callback to handle the given error otherwise the user should test
    /// for the error state.
    /// </summary>
    /// <param name="errorOccurred">This will be set to true or false depending
    /// on whether or not the error has occurred.</param>
    void SetErrorOccurred(bool errorOccurred);
}
