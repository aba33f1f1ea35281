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
