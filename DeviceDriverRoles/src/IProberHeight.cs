using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    /// <summary>
    /// Overdrive settings for the prober, in micrometres.
    /// </summary>
    public interface IProberHeight
    {
        /// <summary>
        /// Read-only value:
        /// Read Overdrive value from Dynamic Text
        /// </summary>
        int RecipeOverdriveMicrometers { get; }
        /// <summary>
        /// Read-only value:
        /// Returns last measured overdrive value
        /// </summary>
        int CurrentOverdriveMicrometers { get; }

        /// <summary>
        /// Configured overdrive value
        /// </summary>
        int ConfiguredOverdriveMicrometers { get; set; }

        /// <summary>
        /// remembes the Z-Chuck position for overdrive
        /// </summary>
        void StoreCurrentZPosition();

        /// <summary>
        /// Sets Zero Overdrive
        /// </summary>
        bool SetOverdriveToZero();

        /// <summary>
        /// Sets Overdrive according to Smarttest macro.
        /// </summary>
        bool SetOverdriveToConfigValue();

        /// <summary>
        /// Sets Overdrive according to Smarttest Macro
        /// </summary>
        /// <param name="overdriveValue">micrometer</param>
        bool SetOverdriveToValue(int overdriveValue);

        /// <summary>
        /// Reads current Overdrive on Prober System
        /// </summary>
        /// <param name="proberOverdrive">in micrometer</param>
        /// <returns></returns>
        bool ReadOverdrive(out int? proberOverdrive);

        /// <summary>
        /// Restores configured ovedrive
        /// </summary>
        /// <returns>New Overdrive value</returns>
        int ResetOverdriveToConfiguredValue();

        /// <summary>
        /// Sets the raising height while stepping to next die position. Unit µm.
        /// </summary>
        /// <param name="clearanceHeight"></param>
        /// <remarks>Has effect if jump height is enabled.</remarks>
        /// <returns></returns>
        bool SetClearanceHeight(int clearanceHeight);
    }
}
