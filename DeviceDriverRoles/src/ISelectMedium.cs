/*
 * Role for selecting a calibration medium on a device.
 */
namespace DeviceDriverRoles
{
    public interface ISelectMedium : IDeviceRole
    {
        void SelectMedium(CalibrationMedium medium);
    }
}
