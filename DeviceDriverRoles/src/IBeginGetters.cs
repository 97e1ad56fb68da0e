using System.Diagnostics.Contracts;
namespace DeviceDriverRoles
{
    /// <summary>
    /// Starts an asynchronous measurement run, which Cancel ends.
    /// </summary>
    public interface IBeginGetters : IDeviceRole
    {
        void BeginInvoke();

        /// <summary>
        /// neue Lösung: Aufruf von Cancel zum Beenden des Messvorgangs ohne das er fehlerhaft beendet wird.
        /// </summary>
        void Cancel();
    }
}
