namespace Melmevan.SHDLC.SensorCable
{
    /// <summary>
    /// A driver call that returned an error code other than 0.
    /// </summary>
    public class SensorCableException : ShdlcException
    {
        public SensorCableException(uint errorCode)
            : base("Sensor cable error " + errorCode + " (0x" + errorCode.ToString("X") + ").")
        {
        }

        public SensorCableException(string aMessage)
            : base(aMessage)
        {
        }

        public static void ThrowIfError(uint aResult)
        {
            if (aResult != 0) throw new SensorCableException(aResult);
        }
    }
}
