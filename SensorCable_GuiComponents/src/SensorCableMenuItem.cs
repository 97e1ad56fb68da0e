/*
 * Toolbar menu items that follow the application's device state and act on the connected Sensor
 * Cable device. The base item subscribes itself to the AppEventNotifier when it is built, starts
 * disabled and routes clicks to a virtual handler. Each subclass overrides the event handler so
 * that it is enabled between DeviceConnected and DeviceWillDisconnect. On click, the close item
 * asks the DeviceConnector to disconnect. The reset item broadcasts the disconnect and connect
 * events itself around the device reset, so every subscribed item updates during the reset.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SensorCable_GuiComponents.Properties;

namespace SensorCable_GuiComponents
{
    public class SensorCableMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// Source of the events that switch Enabled on and off, kept so that subclasses can also
        /// send events.
        /// </summary>
        protected AppEventNotifier _AppEventNotifier;
        protected DeviceConnector _Connector;

        public SensorCableMenuItem(AppEventNotifier aAppEventNotifier, DeviceConnector xDeviceConnector, string aItemName,
                                   string aToolTipText, Image aIcon)
        {
            _AppEventNotifier = aAppEventNotifier;
            // The delegate binds the virtual method, so a subclass override receives events, while
            // the base version throws.
            _AppEventNotifier.AppEvent += new AppEventNotifier.ApplicationEventHandler(AppEventHandler);
            _Connector = xDeviceConnector;

            // Stays disabled until a DeviceConnected event arrives through AppEventHandler.
            Enabled = false;

            Click += new EventHandler(ClickEventHandler);
            Text = aItemName;
            Name = aItemName;
            ToolTipText = aToolTipText;
            // The icon is copied into a 24x24 bitmap, and ImageScaling None keeps that size
            // instead of letting the strip rescale it.
            Image = new Bitmap(aIcon, new Size(24, 24));
            ImageScaling = ToolStripItemImageScaling.None;
        }

        /// <summary>
        /// Because it is private, subclasses cannot chain to it, so every item passes through the
        /// public constructor and its event subscription.
        /// </summary>
        private SensorCableMenuItem()
        {
        }

        /// <summary>
        /// Like the other base handlers, this throws to expose a subclass that lacks an override.
        /// </summary>
        public virtual void ConnectedDeviceChanged(object o, bool aIsConnected)
        {
            throw new Exception(GetType().Name + ".ConnectedDeviceChanged: override of this function not found.");
        }

        protected virtual void ClickEventHandler(object sender, EventArgs e)
        {
            throw new Exception(GetType().Name + ".ClickEventHandler: override of this function not found.");
        }

        public virtual void AppEventHandler(AppEventNotifier.AppEventType aEventReason)
        {
            throw new Exception(GetType().Name + ".AppEventHandler: override of this function not found.");
        }
    }

    public class CloseSessionMenuItem : SensorCableMenuItem
    {
        public CloseSessionMenuItem(AppEventNotifier aAppEventNotifier, DeviceConnector aConnector)
            : base(aAppEventNotifier, aConnector, "Close", "Close the current session\n(COM port will be released)", Resources.IconDisconnect)
        {
        }

        public override void AppEventHandler(AppEventNotifier.AppEventType aEventReason)
        {
            try
            {
                // Known events that do not affect this item are ignored, and an enum value with no
                // case throws into the catch below.
                switch (aEventReason)
                {
                    case AppEventNotifier.AppEventType.DeviceConnected:
                        Enabled = true;
                        break;
                    case AppEventNotifier.AppEventType.DeviceWillDisconnect:
                        Enabled = false;
                        break;
                    case AppEventNotifier.AppEventType.ApplicationWillClose:
                    case AppEventNotifier.AppEventType.ConnectionOpened:
                    case AppEventNotifier.AppEventType.ConnectionWillClose:
                    case AppEventNotifier.AppEventType.TabPageEntersFocus:
                    case AppEventNotifier.AppEventType.TabPageLeavesFocus:
                    case AppEventNotifier.AppEventType.DeviceSettingsChanged:
                        break;
                    default:
                        throw new Exception(GetType().Name + ".AppEventHandler: there is not case for the enum '" + aEventReason.ToString() + "'.");
                }
            }
            catch (Exception xEx)
            {
                // The error is shown here instead of being thrown back into whoever raised the
                // event.
                MessageBox.Show(xEx.Message, "Error", MessageBoxButtons.OK);
            }
        }

        protected override void ClickEventHandler(object sender, EventArgs e)
        {
            try
            {
                // A failed disconnect is only reported, and the item's Enabled state is left
                // unchanged.
                _Connector.Disconnect();
            }
            catch (Exception xEx)
            {
                MessageBox.Show(xEx.Message, "Error", MessageBoxButtons.OK);
            }
        }
    }

    public class DeviceResetMenuItem : SensorCableMenuItem
    {
        public DeviceResetMenuItem(AppEventNotifier aAppEventNotifier, DeviceConnector aConnector)
            : base(aAppEventNotifier, aConnector, "Reset", "Reset the connected Sensor Cable Device\n(same behaviour as power-reset).", Resources.IconDeviceReset)
        {
        }

        /// <summary>
        /// Same enabling rules as the close item: usable only while a device is connected.
        /// </summary>
        public override void AppEventHandler(AppEventNotifier.AppEventType aEventReason)
        {
            try
            {
                switch (aEventReason)
                {
                    case AppEventNotifier.AppEventType.DeviceConnected:
                        Enabled = true;
                        break;
                    case AppEventNotifier.AppEventType.DeviceWillDisconnect:
                        Enabled = false;
                        break;
                    case AppEventNotifier.AppEventType.ApplicationWillClose:
                    case AppEventNotifier.AppEventType.ConnectionOpened:
                    case AppEventNotifier.AppEventType.ConnectionWillClose:
                    case AppEventNotifier.AppEventType.TabPageEntersFocus:
                    case AppEventNotifier.AppEventType.TabPageLeavesFocus:
                    case AppEventNotifier.AppEventType.DeviceSettingsChanged:
                        break;
                    default:
                        throw new Exception(GetType().Name + ".AppEventHandler: there is not case for the enum '" + aEventReason.ToString() + "'.");
                }
            }
            catch (Exception xEx)
            {
                MessageBox.Show(xEx.Message, "Error", MessageBoxButtons.OK);
            }
        }

        protected override void ClickEventHandler(object sender, EventArgs e)
        {
            try
            {
                // Announcing the disconnect first disables the dependent items, this one included,
                // before the reset starts.
                _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceWillDisconnect);
                // Processes pending window messages so that the disabled state can be repainted
                // before the blocking reset call.
                Application.DoEvents();

                _Connector.Device.Reset();
                // Blocks the UI thread for 300 ms, giving the device time after the reset before
                // it is reported connected again.
                System.Threading.Thread.Sleep(300);
                _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceConnected);
            }
            catch (Exception xEx)
            {
                MessageBox.Show(xEx.Message, "Error", MessageBoxButtons.OK);
                // If the reset failed but the connector still reports a connection, the items are
                // re-enabled, otherwise they stay disabled.
                if (_Connector.Connected) _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceConnected);
            }
        }
    }
}
