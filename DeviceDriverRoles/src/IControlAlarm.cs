/*
 * Contract for starting and stopping an alarm, outside the IDeviceRole hierarchy.
 */
namespace DeviceDriverRoles
{
    public interface IControlAlarm
    {
        void StartAlarm();
        void StopAlarm();
    }
}
