namespace Melmevan.SHDLC.SensorCable
{
    public interface ISensorCableFlowSensor
    {
        void Reset();
    }

    public enum SensorType : byte
    {
        Atlas = 1
    }

    public enum MeasureType : byte
    {
        Flow = 0,
        Temperature = 1
    }

    public enum AtlasRegister : byte
    {
    }

    public enum TitanRegister : byte
    {
        /// <summary> The low three bits select the liquid's calibration block. </summary>
        CalibrationSetupRegister = 2
    }
}
