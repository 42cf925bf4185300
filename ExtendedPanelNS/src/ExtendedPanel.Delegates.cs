/*
 * Declares internal delegate types for signalling that an animation finished.
 */
namespace ExtendedPanelNS
{
    internal delegate void NotifyAnimationFinishedCallback();

    /// <summary>
    /// Unlike the callback above, this one receives the sender.
    /// </summary>
    internal delegate void NotifyAnimationFinishedEvent(object sender);
}
