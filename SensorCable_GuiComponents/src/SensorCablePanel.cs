using System;
using System.Windows.Forms;

namespace SensorCable_GuiComponents
{
    /// <summary>
    /// UI Panel component for SensorCable.
    /// </summary>
    public class SensorCablePanel : UserControl
    {
        /// <summary>
        /// A reference to the application's event notifier.
        /// </summary>
        protected AppEventNotifier _AppEventNotifier;

        /// <summary>
        /// A reference to the sensor bus connector.
        /// </summary>
        protected DeviceConnector _Connector;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public SensorCablePanel(AppEventNotifier aAppEventNotifier, DeviceConnector xDeviceConnector)
        {
            _AppEventNotifier = aAppEventNotifier;
            // Subscribing keeps this panel referenced by the notifier and routes events to the
            // derived override, possibly before the derived constructor body has run. A null
            // notifier throws here.
            _AppEventNotifier.AppEvent += new AppEventNotifier.ApplicationEventHandler(AppEventHandler);

            _Connector = xDeviceConnector;

            this.Resize += new EventHandler(ResizeHandler);

            // Panels start disabled until a derived panel or its owner enables them.
            this.Enabled = false;
        }

        /// <summary>
        /// Component's sub classes will need this to handle component relayout on resize events.
        /// </summary>
        public virtual void ResizeHandler(object sender, EventArgs e)
        {
            // A derived panel without an override fails at its first resize.
            throw new Exception(this.GetType().Name + ".ResizeHandler: override of this function not found.");
        }

        /// <summary>
        /// Component, and its sub classes, will need this to handle application events.
        /// </summary>
        public virtual void AppEventHandler(AppEventNotifier.AppEventType aEventReason)
        {
            // Every derived panel must override this too.
            throw new Exception(this.GetType().Name + ".AppEventHandler: override of this function not found.");
        }

        /// <summary>
        /// Parameterless constructor for the designer.
        /// </summary>
        protected SensorCablePanel()
        {
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "SensorCablePanel";
            this.Size = new System.Drawing.Size(860, 118);
            this.ResumeLayout(false);
        }

    } /* class SensorCablePanel */
} /* namespace SensorCable_GuiComponents */
