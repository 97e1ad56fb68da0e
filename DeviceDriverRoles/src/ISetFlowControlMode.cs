/*
 * Flow control mode role that offers both a property and a SetMode method.
 */
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
public interface ISetFlowControlMode : IDeviceRole
    {
        FlowControlMode FlowControlMode { get; set; }
        void SetMode(FlowControlMode mode);
    }
}
