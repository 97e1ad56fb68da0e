/*
 * Role for digital I/O that groups a bit range into a port, then writes or reads that port as a
 * long value.
 */
using System;
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public interface IDigitalIOPorts : IDeviceRole
    {
        void CreateOutputPort(Int16 firstBit, Int16 lastBit);
        void CreateInputPort(Int16 firstBit, Int16 lastBit);
        void WriteIOPort(Int16 port, long val);
        long ReadIOPort(Int16 port);
    }
}
