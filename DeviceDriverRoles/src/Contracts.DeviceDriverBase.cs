using System;
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    /// <summary>
    /// The shared contract for every role: identity, state, last error and log events.
    /// </summary>
    public interface IDeviceRole
    {
        //unique device id having Device, Physical and virtal linkage
        string GetDeviceID();


        DevDriverState GetDriverState();


        Exception GetError();


        event DevLogEventDelegate DevLogEvent;
    }


}
