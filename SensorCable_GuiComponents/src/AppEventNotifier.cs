/*
 * Hands one AppEventType to the handlers subscribed to AppEvent, synchronously on the caller's
 * thread and in subscription order. With no subscribers the event is null, hence the check. A
 * throwing handler stops the rest, and its exception reaches the sender.
 */
namespace SensorCable_GuiComponents
{
    /// <summary>
    /// Passes application events to every panel and menu item that subscribed.
    /// </summary>
    public class AppEventNotifier
    {
        public enum AppEventType
        {
            ApplicationWillClose,
            ConnectionOpened,
            ConnectionWillClose,
            DeviceConnected,
            DeviceWillDisconnect,
            TabPageEntersFocus,
            TabPageLeavesFocus,
            DeviceSettingsChanged
        }

        public delegate void ApplicationEventHandler(AppEventType aEventReason);

        public event ApplicationEventHandler AppEvent;

        public void SendEvent(AppEventType aEventReason)
        {
            if (AppEvent != null)
            {
                AppEvent(aEventReason);
            }
        }
    }
}
