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
        /// The services' events arrive on pool threads and the panels hand them on with Invoke (see
        /// ClassExtensions.InvokeOnHandle).
        /// </summary>
        public new object Invoke(Delegate method)
        {
            return this.InvokeOnHandle(method);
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
