/*
 * Adds a second event to the driver base for logging measured values with a timestamp and a source
 * description. PhysicalLog turns any value into text with ToString and raises the event only when
 * a handler is attached. The event arguments store that text in the inherited log message, and
 * Value reads it back.
 */
namespace DeviceDriverRoles
{
    public abstract class PhysicalLogBase : BaseDeviceDriverRoleImplementor, IPhysicalLog
    {
        public event System.EventHandler<PhysicalLogEventArgs> PhysicalLogEvent;

        protected bool IsPhysicalLoggingEnabled()
        {
            return PhysicalLogEvent != null;
        }

        protected void PhysicalLog<T>(T value, System.DateTime timeStamp, LogSourceInfo sourceInfo)
        {
            if (IsPhysicalLoggingEnabled())
            {
                PhysicalLogEvent(this, new PhysicalLogEventArgs(value.ToString(), timeStamp, sourceInfo));
            }
        }
    }
    public class PhysicalLogEventArgs : DevLogEventArgs
    {
        public string Value { get { return base.LogMessage; } }
        public System.DateTime TimeStamp { get; private set; }
        public LogSourceInfo SourceInfo { get; private set; }

        public PhysicalLogEventArgs(string value, System.DateTime timeStamp, LogSourceInfo sourceInfo) : base(value)
        {
            TimeStamp = timeStamp;
            SourceInfo = sourceInfo;
        }
    }

}
