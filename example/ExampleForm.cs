using System;
using System.Windows.Forms;
using SensorCable_GuiComponents;

namespace Example
{
    /// <summary>
    /// The host's part for the GUI components: a menu with the eight menu items and the three panels,
    /// with one event notifier and one device connector on the stand-in device's port.
    /// </summary>
    public class ExampleForm : Form
    {
        private readonly AppEventNotifier _AppEventNotifier = new AppEventNotifier();
        private readonly DeviceConnector _Connector;

        public ExampleForm()
        {
            _Connector = new DeviceConnector(_AppEventNotifier, new ConnectionSettings { ComPort = "COM1", Baudrate = 115200 });

            ToolStripMenuItem deviceMenu = new ToolStripMenuItem("Device");
            deviceMenu.DropDownItems.AddRange(new ToolStripItem[] {
                new OpenSessionMenuItem(_AppEventNotifier, _Connector),
                new DiscoverMenuItem(_AppEventNotifier, _Connector),
                new CloseSessionMenuItem(_AppEventNotifier, _Connector),
                new DeviceResetMenuItem(_AppEventNotifier, _Connector),
                new FactoryResetMenuItem(_AppEventNotifier, _Connector),
                new SaveFactoryDefaultsMenuItem(_AppEventNotifier, _Connector),
                new SelftestMenuItem(_AppEventNotifier, _Connector),
                new FirmwareUpdateMenuItem(_AppEventNotifier, _Connector) });
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(deviceMenu);

            // Docked from the bottom up, so they show top down: access level, RS485, SHDLC commands.
            foreach (SensorCablePanel panel in new SensorCablePanel[] {
                new ShdlcCommandsPanel(_AppEventNotifier, _Connector),
                new RS485ConfigPanel(_AppEventNotifier, _Connector),
                new AccessLevelPanel(_AppEventNotifier, _Connector) })
            {
                panel.Dock = DockStyle.Top;
                Controls.Add(panel);
            }
            Controls.Add(menu);
            MainMenuStrip = menu;
            ClientSize = new System.Drawing.Size(960, 720);
            Text = "Sensor Cable Configurator (example)";
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.ApplicationWillClose);
            if (_Connector.Connected) _Connector.Disconnect();
            base.OnFormClosing(e);
        }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm());
        }
    }
}
