using System;

namespace DeviceDriverRoles
{
    /// <summary>
    /// Flow is in litres per second.
    /// </summary>
    public interface ISetFlow : IDeviceRole
    {
        /// <summary>
        /// Sets the nominal value of the flow in l/s.
        /// </summary>
        /// <param name="flow"></param>
        void SetFlow(double flow);
    }

    /// <summary>
    /// Measured flow; null when none is available.
    /// </summary>
    public interface IGetFlow : IDeviceRole
    {
        Nullable<double> GetFlow();
    }
}
