/*
 * Describes a humidity generator as a composite of smaller roles plus its own setpoint properties.
 * The enums choose whether temperature refers to saturation or chamber, whether pressure does the
 * same, and whether relative humidity is referenced at Pc or at Pc-Tc. Four small interfaces
 * expose the get and set type for temperature and for humidity separately. The main interface adds
 * start and stop, initialization, setpoint properties, nullable setpoint getters and a running
 * check.
 */
using System;
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public enum HumidityGeneratorTemperatureType
    {
        SaturationTemperature = 0,
        ChamberTemperature = 1
    }
    public enum HumidityGeneratorPressureType
    {
        SaturationPressure = 0,
        ChamberPressure = 1
    }
    public enum HumidityGeneratorRelativeHumidityType
    {
        RelativeHumidityAtPc = 0, // "Set RH at Pc" 
        RelativeHumidityAtPcTc = 1 // "Set RH at Pc-Tc"
    }

    public interface IHumidityGeneratorTemperatureSetType : IDeviceRole
    {
        HumidityGeneratorTemperatureType TemperatureSetType { get; set; }
    }
    public interface IHumidityGeneratorTemperatureGetType : IDeviceRole
    {
        HumidityGeneratorTemperatureType TemperatureGetType { get; set; }
    }
    public interface IHumidityGeneratorRelativeHumiditySetType : IDeviceRole
    {
        HumidityGeneratorRelativeHumidityType RelativeHumiditySetType { get; set; }
    }
    public interface IHumidityGeneratorRelativeHumidityGetType : IDeviceRole
    {
        HumidityGeneratorRelativeHumidityType RelativeHumidityGetType { get; set; }
    }

    public interface IHumidityGenerator :
        IOperationControl,
        ISetTemperatureSetpoint,
        IGetTemperature,
        ISetFlow,
        IGetFlow,
        ISetAbsolutePressureSetpoint,
        IGetAbsolutePressure,
        ISetRelativeHumiditySetpoint,
        IGetRelativeHumidity,
        IInitializeable,
        IHumidityGeneratorRelativeHumiditySetType,
        IHumidityGeneratorTemperatureSetType,
        IHumidityGeneratorRelativeHumidityGetType,
        IHumidityGeneratorTemperatureGetType,
        IDisposable
    {
		/// <summary>
		/// Pressure type is only a property here; unlike temperature and humidity, it has no
		/// separate get-type and set-type interfaces.
		/// </summary>
		HumidityGeneratorPressureType PressureType { get; set; }

        /// <summary>
        /// This property sits beside the SetRelativeHumiditySetpoint method and the nullable getter
        /// below, and nothing in the contract ties them together. An implementation decides how the
        /// three stay consistent.
        /// </summary>
        double RelativeHumiditySetpoint { get; set; }

        double FlowSetpoint { get; set; }
        double SaturationTemperatureSetpoint { get; set; }

        string Port { get; set; }

        Nullable<double> GetFlowSetpoint();

        Nullable<double> GetRelativeHumiditySetpoint();

        Nullable<double> GetAbsolutePressureSetpoint();

        Nullable<double> GetTemperatureSetpoint();
        Nullable<bool> IsRunning();
    }
}
