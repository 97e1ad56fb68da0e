namespace DeviceDriverRoles
{
    /// <summary>
    /// Low is 2, not 0, so a default or unread pin reads as None rather than Low; casting a 0/1 bit
    /// directly gives None or High, never Low.
    /// </summary>
    public enum ePinState
    {
        /// <summary>
        /// Default value for enum, including error conditions in which the pin state isn't able to be determined.
        /// </summary>
        None = 0,

        /// <summary>
        /// Digital Input/Output is High
        /// </summary>
        High = 1,

        /// <summary>
        /// Digital Input/Output is Low
        /// </summary>
        Low = 2
    };
}
