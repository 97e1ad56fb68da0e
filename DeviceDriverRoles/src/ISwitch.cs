/*
 * Single-pin digital input and output contracts; the output is write-only.
 */
namespace DeviceDriverRoles
{
    public interface IDigitalIn
    {
        ePinState Input { get; }
    }

    public interface IDigitalOut
    {
        ePinState Output { set; }
    }
}
