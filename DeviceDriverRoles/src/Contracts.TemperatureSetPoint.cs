namespace DeviceDriverRoles
{
    /// <summary>
    /// Sets the target temperature, as opposed to the direct set in ISetTemperature.
    /// </summary>
    public interface ISetTemperatureSetpoint : IDeviceRole
    {
        /// <summary>
        /// Sets the nominal value of the temperature setpoint value in DegreeCelsius.
        /// </summary>
        /// <param name="aTemperature"></param>
        void SetTemperatureSetpoint(double aTemperature);
    }
}
