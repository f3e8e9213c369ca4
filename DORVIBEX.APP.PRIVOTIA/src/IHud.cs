namespace DORVIBEX.APP.PRIVOTIA
{
    /// <summary>
    /// Values start at 1, so default(MaskType) is 0 and does not match any named member.
    /// </summary>
    public enum MaskType
    {
        None = 1,
        /// <summary>
        /// Clear except background indicator and message panel
        /// </summary>
        Clear,

        /// <summary>
        /// Black mask color
        /// </summary>
        Black,

        /// <summary>
        /// Gradient mask color
        /// </summary>
        Gradient
    }

    public interface IHud
    {
        /// <summary>
        /// Show the HUD. If called when the HUD is already visible, the message and progress indicator will be
        /// updated.
        /// </summary>
        /// <param name="message">Text to display</param>
        /// <param name="progress">Render progress bar if greater than 0</param>
        /// <param name="maskType">Mask type to be used, default to Clear</param>
        void Show(string message = null, int progress = -1, MaskType maskType = MaskType.Clear);

        /// <summary>
        /// Dismiss the HUD
        /// </summary>
        void Dismiss();

        /// <summary>
        /// Show a text-only toast for a given amount of time.
        /// </summary>
        /// <param name="message">Details</param>
        /// <param name="timeoutMs">Timeout.</param>
        /// <param name="showToastCentered">When true, show the toast centered on the screen. Otherwise show it on the bottom of the screen. Default is true. </param>
        void ShowToast(string message, bool showToastCentered = true, double timeoutMs = 1000);

        /// <summary>
        /// Show a text-only toast for a given amount of time with a given mask type.
        /// </summary>
        /// <param name="message">Details</param>
        /// <param name="maskType">Mask type</param>
        /// <param name="timeoutMs">Timeout.</param>
        /// <param name="showToastCentered">When true, show the toast centered on the screen. Otherwise show it on the bottom of the screen. Default is true. </param>
        void ShowToast(string message, MaskType maskType, bool showToastCentered = true, double timeoutMs = 1000);
    }
}
