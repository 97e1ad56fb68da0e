namespace DeviceDriverRoles
{
    /// <summary>
    /// Voltage is in volts and current in amperes.
    /// </summary>
    public interface IPowerSupplyChannelSetting
    {
        int ChannelNumber { get; set; }
        float VoltageSetPoint { get; set; }

        /// <summary>
        /// Max. limit for the voltage in Volt
        /// </summary>
        float VoltageMaxLimit { get; set; }

        /// <summary>
        /// Min. limit for the voltage in Volt
        /// </summary>
        float VoltageMinLimit { get; set; }

        /// <summary>
        /// Max. limit for the current in A
        /// </summary>
        float CurrentMaxLimit { get; set; }

        /// <summary>
        /// Min. limit for the current in A
        /// </summary>
        float CurrentMinLimit { get; set; }

        /// <summary>
        /// Read-only; the setting derives it.
        /// </summary>
        float VoltageMaxDeviationFromSetPoint { get; }
    }
}
