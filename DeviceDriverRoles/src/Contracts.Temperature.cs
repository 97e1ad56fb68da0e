/*
 * Role for setting a temperature on a device as a double.
 */
namespace DeviceDriverRoles
{
    public interface ISetTemperature : IDeviceRole
    {
        void SetTemperature(double aTemperature);
    }
}
