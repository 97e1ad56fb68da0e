using System;

namespace DeviceDriverRoles
{
    /// <summary>
    /// Values are relative humidity in percent. A null reading means no valid value.
    /// </summary>
    public interface ISetRelativeHumidity : IDeviceRole
    {
        void SetRelativeHumidity(double aRelativeHumidity);
    }

    public interface ISetRelativeHumiditySetpoint : IDeviceRole
    {
        void SetRelativeHumiditySetpoint(double aRelativeHumidity);
    }

    public interface IGetRelativeHumidity : IDeviceRole
    {
        /// <summary>
        /// Gets the Relative Humidity Value in Percent
        /// </summary>
        /// <returns>Relative humidity value in Percent. <c>null</c> if state is not Ok.</returns>
        Nullable<double> GetRelativeHumidity();
    }

    public interface IGetRelativeHumiditySetpoint : IDeviceRole
    {
        /// <summary>
        /// Gets the setpoint value for relative Humidity value in Percent
        /// </summary>
        /// <returns>Relative humidity value in Percent. <c>null</c> if state is not Ok.</returns>
        Nullable<double> GetRelativeHumiditySetpoint();
    }
}
