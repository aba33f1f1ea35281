using System;
using System.ComponentModel;
using System.Windows.Forms;
using EncoreClientLibrary.Types;

namespace EncoreControls
{
    /// <summary>
    /// Base of the panels shown inside the settings panel. currentLicense stays null until the
    /// panel reads the licence it checks its limits against.
    /// </summary>
    public class EncoreSettingsPanel : UserControl
    {
        private IContainer components = null;
        protected ErrorProvider epErrors;
        protected GTLicence currentLicense;

        public EncoreSettingsPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The services' events arrive on pool threads and the panels hand them on with Invoke. Under Mono,
        /// Invoke on a control that has no handle yet (a page not shown so far) runs the delegate on the calling
        /// thread; as on Windows, it runs here on the thread of the nearest parent that has a handle.
        /// </summary>
        public new object Invoke(Delegate method)
        {
            Control target = this;
            while (!target.IsHandleCreated && target.Parent != null)
            {
                target = target.Parent;
            }
            return target == this ? base.Invoke(method) : target.Invoke(method);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.epErrors = new ErrorProvider(this.components);
            ((ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            this.epErrors.ContainerControl = this;
            ((ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
