/*
 * Independent pressure roles for setting a pressure, an absolute pressure or an absolute pressure
 * setpoint, and for reading a nullable pressure.
 */
using System;

namespace DeviceDriverRoles
{
    public interface ISetPressure : IDeviceRole
    {
        void SetPressure(double aPressure);
    }

    public interface ISetAbsolutePressure : IDeviceRole
    {
        void SetAbsolutePressure(double aPressure);
    }

    public interface IGetPressure : IDeviceRole
    {
        Nullable<double> GetPressure();
    }

    public interface ISetAbsolutePressureSetpoint : IDeviceRole
    {
        void SetAbsolutePressureSetpoint(double pressure);
    }
}
