/*
 * Relative humidity control mode role, settable both as a property and through SetMode.
 */
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public interface ISetRelativeHumidityControlMode : IDeviceRole
    {
        RelativeHumidityControlMode RelativeHumidityControlMode { get; set; }
        void SetMode(RelativeHumidityControlMode mode);
    }
}
