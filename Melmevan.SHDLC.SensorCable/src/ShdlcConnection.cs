using Melmevan.SHDLC.SensorCable;

namespace Melmevan.SHDLC
{
    /// <summary>
    /// An open port to the sensor cable. PortHandle is what the driver DLL calls take.
    /// </summary>
    public class ShdlcConnection
    {
        private int _Baudrate;

        public int PortHandle { get; private set; }

        public ShdlcConnection(string aPortName, int aBaudrate, bool aEchoOn)
        {
            int handle;
            ThrowIfError(SensorCableDllAdapter.OpenPort(aPortName, aBaudrate, aEchoOn, out handle), "Cannot open port " + aPortName + ".");
            PortHandle = handle;
            _Baudrate = aBaudrate;
        }

        public int Baudrate
        {
            get { return _Baudrate; }
            set
            {
                ThrowIfError(SensorCableDllAdapter.SetPortBaudrate(PortHandle, value), "Cannot set the port baudrate to " + value + ".");
                _Baudrate = value;
            }
        }

        public void Close()
        {
            SensorCableDllAdapter.ClosePort(PortHandle);
        }

        /// <summary>
        /// Sends one command and returns the reply. Throws when no reply comes or its state is not 0.
        /// </summary>
        public void Transceive(byte aAddress, byte aCommand, byte[] aData, int aTimeoutMs, out byte aState, out byte[] aRxData)
        {
            ThrowIfError(SensorCableDllAdapter.Transceive(PortHandle, aAddress, aCommand, aData, aTimeoutMs, out aState, out aRxData),
                         "No reply from device " + aAddress + " to command 0x" + aCommand.ToString("X2") + ".");
            if (aState != 0)
            {
                throw new ShdlcException("SHDLC error " + aState + ": command 0x" + aCommand.ToString("X2") + " failed at device " + aAddress + ".");
            }
        }

        private static void ThrowIfError(uint aResult, string aMessage)
        {
            if (aResult != 0) throw new ShdlcException(aMessage + " (error " + aResult + ")");
        }
    }
}
