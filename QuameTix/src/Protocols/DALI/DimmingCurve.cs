namespace QuameTix
{
    /// <summary>
    /// Dimming curve to use on a DALI ECG.
    /// </summary>
    public enum DimmingCurve
    {
        /// <summary>
        /// Linear dimming curve.
        /// </summary>
        LINEAR = 0x00,
        /// <summary>
        /// Logarithmic dimming curve.
        /// </summary>
        LOGARITHMIC = 0x01
    }
}
