/*
 * Role for setting a signal lamp's colour; Off is the zero value.
 */
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public enum LampColor
    {
        Off = 0,
        Green = 1,
        Yellow = 2,
        Red = 3,
        All = 4,
    }

    public interface ILamp : IDeviceRole
    {
        void SetColor(LampColor color);
    }
}
