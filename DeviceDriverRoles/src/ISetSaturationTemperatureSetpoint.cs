/*
 * Sets a saturation temperature setpoint; it does not derive from IDeviceRole.
 */
namespace DeviceDriverRoles
{
    public interface ISetSaturationTemperatureSetpoint
    {
        void SetSaturationTemperatureSetpoint(double aTemperature);
    }
}
