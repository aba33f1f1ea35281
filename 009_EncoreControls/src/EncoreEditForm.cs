using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EncoreUtils;

namespace EncoreControls
{
    /// <summary>
    /// Base of the edit dialogs: error marks, hints, and the "New"/"Edit" caption built from the
    /// item name the designer gives the form as its text.
    /// </summary>
    public class EncoreEditForm : Form
    {
        private IContainer components = null;
        protected ErrorProvider epErrors;
        protected ToolTip ttHints;

        private bool m_bEditMode = false;
        private string m_strCaption = null;
        private bool m_bClosingAllowed = false;
        private DialogResult m_PendingResult = DialogResult.None;

        public EncoreEditForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True once SetEditMode has been called, i.e. the form edits an existing item rather
        /// than creating a new one.
        /// </summary>
        protected bool EditMode
        {
            get { return m_bEditMode; }
        }

        protected void SetEditMode()
        {
            m_bEditMode = true;
        }

        protected string ModeType
        {
            get { return m_bEditMode ? HelperStrings.Edit : HelperStrings.New; }
        }

        /// <summary>
        /// The item name, taken from the form text on first read: callers build the text as
        /// "{ModeType} {Caption}: {name}", which replaces the designer text afterwards.
        /// </summary>
        protected string Caption
        {
            get
            {
                if (m_strCaption == null)
                {
                    m_strCaption = Text;
                }
                return m_strCaption;
            }
        }

        /// <summary>
        /// The edit forms keep the dialog open after a failed check by setting None in their Save
        /// handler, after the button has set its own result. Mono closes a modal form as soon as a
        /// result is set, so there the closing waits until the handlers have run and then takes the
        /// result last set.
        /// </summary>
        public new DialogResult DialogResult
        {
            get { return base.DialogResult; }
            set
            {
                base.DialogResult = value;
                m_PendingResult = value;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && Modal && base.DialogResult != DialogResult.None && !m_bClosingAllowed)
            {
                m_PendingResult = base.DialogResult;
                e.Cancel = true;
                BeginInvoke(new MethodInvoker(ApplyPendingResult));
                return;
            }
            base.OnFormClosing(e);
        }

        private void ApplyPendingResult()
        {
            if (m_PendingResult != DialogResult.None && !IsDisposed)
            {
                m_bClosingAllowed = true;
                base.DialogResult = m_PendingResult;
                m_bClosingAllowed = false;
            }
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
            this.ttHints = new ToolTip(this.components);
            ((ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            this.epErrors.ContainerControl = this;
            ((ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
