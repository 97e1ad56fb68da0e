/*
 * Role for reading a device serial number as a string.
 */
namespace DeviceDriverRoles
{
    public interface IGetSerialNumber : IDeviceRole
    {
        string GetSerialNumber();
    }
}
