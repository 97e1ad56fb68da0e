/*
 * Contract for publishing logged physical values through PhysicalLogEvent.
 */
namespace DeviceDriverRoles
{
    public interface IPhysicalLog
    {
        event System.EventHandler<PhysicalLogEventArgs> PhysicalLogEvent;
    }
}
