namespace ExtendedPanelNS
{
    /// <summary>
    /// It determines the way text will be shown
    /// </summary>
    public enum TextAnimationMode
    {
        /// <summary>
        /// No animation mode is used
        /// </summary>
        None,
        /// <summary>
        /// The text will be shown with a fading effect
        /// </summary>
        Fading,
        /// <summary>
        /// The text will be shown with a typing effect
        /// </summary>
        Typing
    }
}
