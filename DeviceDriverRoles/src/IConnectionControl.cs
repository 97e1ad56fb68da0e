/*
 * Contract for opening and closing a connection; it does not extend IDeviceRole.
 */
namespace DeviceDriverRoles
{
    public interface IConnectionControl
    {
        void Open();
        void Close();
    }
}
