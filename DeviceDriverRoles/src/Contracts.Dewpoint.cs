using System;

namespace DeviceDriverRoles
{
    /// <summary>
    /// All dewpoint values are in degrees Celsius. A null reading means no valid value.
    /// </summary>
    public interface ISetDewpointSetpoint : IDeviceRole
    {
        /// <summary>
        /// Sets the nominal value of the dewpoint in degree Celsius.
        /// </summary>
        /// <param name="aDewpointSetpoint">Dewpoint in degree Celsius</param>
        void SetDewpointSetpoint(double aDewpointSetpoint);
    }

    public interface IGetDewpointSetpoint : IDeviceRole
    {
        /// <summary>
        /// Gets the nominal value of the Dewpoint in degree Celsius.
        /// </summary>
        /// <returns></returns>
        Nullable<double> GetDewpointSetpoint();
    }

    public interface IGetDewpoint : IDeviceRole
    {
        /// <summary>
        /// Gets the Dewpoint Value in degree Celsius
        /// </summary>
        /// <returns>Dewpoint value in degree celsius. <c>Nullable</c> of type double if state is not Ok.</returns>
        Nullable<double> GetDewpoint();
    }
}
