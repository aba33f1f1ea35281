using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EncoreControls
{
    public delegate void ChangePanelEventHandler(object sender, ChangePanelEventArgs e);

    /// <summary>
    /// Base of the main panels of the dashboard window. Each draws its button ribbon in pnlTop
    /// and asks the window to show another panel through OnChangePanelEvent.
    /// </summary>
    public class EncoreMainPanel : UserControl
    {
        private IContainer components = null;
        protected Panel pnlTop;
        protected ErrorProvider epErrors;

        public event ChangePanelEventHandler OnChangePanelEvent;

        public EncoreMainPanel()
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

        protected void FirePanelChangeEvent(PanelType ePanelType)
        {
            OnChangePanelEvent?.Invoke(this, new ChangePanelEventArgs(ePanelType));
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
            this.pnlTop = new Panel();
            this.epErrors = new ErrorProvider(this.components);
            ((ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = Color.FromArgb(71, 101, 161);
            this.pnlTop.Dock = DockStyle.Top;
            this.pnlTop.ForeColor = Color.White;
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new Size(1024, 80);
            this.pnlTop.TabIndex = 0;
            // 
            // epErrors
            // 
            this.epErrors.ContainerControl = this;
            // 
            // EncoreMainPanel
            // 
            this.Controls.Add(this.pnlTop);
            this.Name = "EncoreMainPanel";
            this.Size = new Size(1024, 768);
            ((ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
