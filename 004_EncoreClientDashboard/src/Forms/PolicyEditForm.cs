/*
 * A Windows Forms dialog for adding, copying or editing a mail and access Policy. The constructors
 * choose which Policy object the form works on, and Initialise stores the two data access objects.
 * On Load, SetupForm copies the policy's fields into the controls and EnableControls greys out
 * options that depend on unchecked ones; checkbox and radio handlers re-run these rules as the
 * user clicks. Save first checks the name, then writes every control back into the same Policy and
 * passes it to SavePolicy. The archive choice is held in _archivePolicy, which SetupForm, the
 * archive radio handler and Save all share.
 */
using System;
using System.Windows.Forms;
using EncoreControls;
using EncoreClientLibrary;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;

namespace EncoreClientDashboard.Forms
{
    /// <summary>
    /// Edit dialog whose mode (add or edit) and error provider come from the EncoreEditForm base
    /// class, through EditMode, SetEditMode, ModeType, Caption and epErrors.
    /// </summary>
    public class PolicyEditForm : EncoreControls.EncoreEditForm
    {
        #region Private Member Variables
        /// <summary>
        /// The policy that SetupForm reads and btnSave_Click writes. In edit mode it is the object
        /// the caller passed in, so a successful save changes that object's fields directly.
        /// </summary>
        private Policy m_Policy = null;
        private IUserDataDAO m_ifUserDataDAO = null;     // User Data Data Access Object
        private IMailSettingsDAO _mailSettingsDAO = null;     // Mail Settings Data Access Object
        /// <summary>
        /// Archive mode code: 0 means no archive, 1 means archive and 2 means purge. This follows
        /// the radio button mapping in SetupForm and radioButton_CheckedChanged.
        /// </summary>
        private int _archivePolicy = 0;
        #endregion

        #region W.B.Init declarations
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TabControl tabUserPolicy;
        private System.Windows.Forms.TabPage tabPageAccess;
        private System.Windows.Forms.GroupBox gbAccess;
        private System.Windows.Forms.CheckBox cbAllowOutboundMessageContent;
        private System.Windows.Forms.CheckBox cbAllowOutboundMessageList;
        private System.Windows.Forms.CheckBox cbAllowMessagePreview;
        private System.Windows.Forms.CheckBox cbAllowConfiguration;
        private System.Windows.Forms.CheckBox cbAllowRemoteComms;
        private System.Windows.Forms.TabPage tabPageEmail;
        private System.Windows.Forms.GroupBox gbEmail;
        private System.Windows.Forms.CheckBox appoveAutoHoldCheckBox;
        private System.Windows.Forms.NumericUpDown nudLimitAttachmentSize;
        private System.Windows.Forms.NumericUpDown nudLimitEmailSize;
        private System.Windows.Forms.CheckBox cbLimitAttachmentSize;
        private System.Windows.Forms.CheckBox cbAllowAttachments;
        private System.Windows.Forms.CheckBox cbLimitEmailSize;
        private System.Windows.Forms.CheckBox cbExternalEmail;
        private System.Windows.Forms.CheckBox cbRequestRead;
        private System.Windows.Forms.CheckBox cbRequestDelivery;
        private System.Windows.Forms.TabPage tabPageImapEmailArchive;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown nudPurgeAfter;
        private System.Windows.Forms.NumericUpDown nudArchiveAfter;
        private System.Windows.Forms.TabPage tabPageImgCompression;
        private System.Windows.Forms.GroupBox gbImageCompression;
        private System.Windows.Forms.Label lblDefaultImage;
        private System.Windows.Forms.NumericUpDown nudQuality;
        private System.Windows.Forms.CheckBox cbIgnoreImageSize;
        private System.Windows.Forms.NumericUpDown nudImageSize;
        private System.Windows.Forms.Label lblImageSizekB;
        private System.Windows.Forms.CheckBox cbIgnoreAnimatedGIFs;
        private System.Windows.Forms.CheckBox cbImageCompression;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblPurgeWarning;
        private System.Windows.Forms.RadioButton rbPurge;
        private System.Windows.Forms.RadioButton rbArchive;
        private System.Windows.Forms.RadioButton rbNoArchive;
        private System.Windows.Forms.TabPage quotaTabPage;
        private System.Windows.Forms.CheckBox enableQuotaCheckBox;
        private System.Windows.Forms.GroupBox quotaLimitsGroupBox;
        private System.Windows.Forms.GroupBox quotaPeriodGroupBox;
        private System.Windows.Forms.RadioButton weeklyRadioButton;
        private System.Windows.Forms.RadioButton monthlyRadioButton;
        private System.Windows.Forms.NumericUpDown sizeNumericUpDown;
        private System.Windows.Forms.NumericUpDown messagesNumericUpDown;
        private System.Windows.Forms.RadioButton sizeRadioButton;
        private System.Windows.Forms.RadioButton messagesRadioButton;
        private CheckBox sendDailyQuotaUsageCheckBox;
        private NumericUpDown totalAttachmentsSizeNumericUpDown;
        private CheckBox limitTotalAttachmentsSizeCheckBox;
        private CheckBox allowOverridingCheckBox;
        #endregion

        #region Constructors
        /// <summary>
        /// Add constructor
        /// </summary>
        /// <param name="ifUserDataDAO">User Data DAO</param>
        public PolicyEditForm(IUserDataDAO ifUserDataDAO, IMailSettingsDAO mailSettingsDAO)
            : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // A new Policy supplies the starting values. SetEditMode is not called, so
            // ValidatePolicy runs the full duplicate-name check.
            m_Policy = new Policy();
            Initialise(ifUserDataDAO, mailSettingsDAO);
        }

        /// <summary>
        /// Edit constructor
        /// </summary>
        /// <param name="ifUserDataDAO">User Data DAO</param>
        /// <param name="policy">Policy to edit</param>
        public PolicyEditForm(IUserDataDAO ifUserDataDAO, IMailSettingsDAO mailSettingsDAO, Policy policy, bool bCopy) : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // A copy is built with the Policy copy constructor and the form stays in add mode. The
            // copy's name must therefore pass the duplicate check, and the source policy is left
            // untouched by this form.
            if (bCopy)
            {
                m_Policy = new Policy(policy);
            }
            else
            {
                m_Policy = policy;
                // Edit mode lets ValidatePolicy accept the policy's own unchanged name without
                // looking it up.
                SetEditMode();
            }
            Initialise(ifUserDataDAO, mailSettingsDAO);
        }

        private void Initialise(IUserDataDAO ifUserDataDAO, IMailSettingsDAO mailSettingsDAO)
        {
            //
            // Store Interfaces
            //
            m_ifUserDataDAO = ifUserDataDAO;
            _mailSettingsDAO = mailSettingsDAO;
            // The image compression tab is taken out of the tab control, so its controls are never
            // shown. SetupForm and btnSave_Click do not read or write them.
            tabUserPolicy.Controls.Remove(tabPageImgCompression);
            // Reselects the first tab after the removal.
            tabUserPolicy.SelectedIndex = 0;
        }
        #endregion

        #region Event Handlers
        private void PolicyEditForm_Load(object sender, EventArgs e)
        {
            // Skipped in the designer, where the DAOs are not set and SetupForm would call
            // _mailSettingsDAO.
            if (this.DesignMode == false)
            {
                SetupForm();
                EnableControls();

                // Assigning tbName.Text in SetupForm already raises TextChanged when the text
                // changes, which updates the caption. The explicit call also covers add mode,
                // where the name can start empty and no TextChanged fires.
                if (this.EditMode == false)
                {
                    UpdateFormCaption();
                }
            }
        }

        private void SetupForm()
        {
            // The SMTP maximum is integer-divided by 1000 to give the kB limit for the two
            // per-message size boxes, replacing the designer maximum of 25000. For example,
            // 10,485,760 gives 10485. The total attachments box keeps its designer maximum.
            int _maxSize = _mailSettingsDAO.GetSmtpMaxMessageSize() / 1000;
            nudLimitEmailSize.Maximum = _maxSize;
            nudLimitAttachmentSize.Maximum = _maxSize;

            tbName.Text = m_Policy.PolicyName;
            cbAllowRemoteComms.Checked = m_Policy.RemoteCommsAllowed;
            cbAllowMessagePreview.Checked = m_Policy.MessagePreviewAllowed;
            cbAllowConfiguration.Checked = m_Policy.ConfigurationAllowed;
            cbAllowOutboundMessageList.Checked = m_Policy.OutboundMessageListAllowed;
            cbAllowOutboundMessageContent.Checked = m_Policy.OutboundMessageContentAllowed;
            cbRequestDelivery.Checked = m_Policy.RequestDeliveryReceipt;
            cbRequestRead.Checked = m_Policy.RequestReadReceipt;
            appoveAutoHoldCheckBox.Checked = m_Policy.ApproveAutoHold;
            cbExternalEmail.Checked = m_Policy.ExternalEmailAllowed;
            cbLimitEmailSize.Checked = m_Policy.LimitEmailSize;
            nudLimitEmailSize.SetValue(m_Policy.LimitEmailSizeValue);
            cbAllowAttachments.Checked = m_Policy.AllowAttachments;
            cbLimitAttachmentSize.Checked = m_Policy.LimitAttachmentSize;
            nudLimitAttachmentSize.SetValue(m_Policy.LimitAttachmentSizeValue);
            limitTotalAttachmentsSizeCheckBox.Checked = m_Policy.LimitTotalAttachmentsSize;
            totalAttachmentsSizeNumericUpDown.SetValue(m_Policy.LimitTotalAttachmentsSizeValue);

            // Copied to the field because the radio handler and the save path both read and update
            // it.
            _archivePolicy = m_Policy.ArchivePolicy;

            // Setting Checked raises radioButton_CheckedChanged, which updates the field and
            // enables the matching "after" box. rbNoArchive is already checked by the designer, so
            // case 0 raises no event, and the designer defaults already have both boxes disabled
            // and the warning hidden.
            switch (_archivePolicy)
            {
                case 0:
                    rbNoArchive.Checked = true;
                    break;

                case 1:
                    rbArchive.Checked = true;
                    break;

                case 2:
                    rbPurge.Checked = true;
                    break;

                // Any code other than 0, 1 or 2 is shown as "no archive", and the field is reset
                // so that Save writes 0.
                default:
                    rbNoArchive.Checked = true;
                    _archivePolicy = 0;
                    break;
            }

            nudArchiveAfter.SetValue(m_Policy.ArchiveAfter);
            nudPurgeAfter.SetValue(m_Policy.PurgeAfter);

            enableQuotaCheckBox.Checked = m_Policy.EnableQuota;
            // Radio buttons in one group box uncheck their sibling automatically. If QuotaPeriod
            // is neither value, both stay unchecked and Save then writes Monthly, because weekly
            // is not checked.
            monthlyRadioButton.Checked = m_Policy.QuotaPeriod == QuotaPeriodType.Monthly;
            weeklyRadioButton.Checked = m_Policy.QuotaPeriod == QuotaPeriodType.Weekly;
            // The same rule applies here. If QuotaLimit is neither value, Save writes Size, and
            // EnableControls disables both number boxes.
            messagesRadioButton.Checked = m_Policy.QuotaLimit == QuotaLimitType.Messages;
            sizeRadioButton.Checked = m_Policy.QuotaLimit == QuotaLimitType.Size;
            messagesNumericUpDown.SetValue(m_Policy.QuotaMessagesValue);
            sizeNumericUpDown.SetValue(m_Policy.QuotaSizeValue);
            sendDailyQuotaUsageCheckBox.Checked = m_Policy.SendDailyQuotaUsage;

            allowOverridingCheckBox.Checked = m_Policy.AllowOverriding;

        }

        private void EnableControls()
        {
            // The name box is locked for the policy with IDPolicy 1.
            this.tbName.Enabled = m_Policy.IDPolicy != 1;
            // Dependent options follow their parent checkboxes. For example, with external email
            // off, both size limits and attachments are disabled. btnSave_Click still saves the
            // values of disabled controls.
            this.cbAllowMessagePreview.Enabled = cbAllowRemoteComms.Checked;
            this.cbAllowOutboundMessageContent.Enabled = cbAllowOutboundMessageList.Checked;
            this.cbLimitEmailSize.Enabled = cbExternalEmail.Checked;
            this.nudLimitEmailSize.Enabled = (cbExternalEmail.Checked & cbLimitEmailSize.Checked);
            this.cbAllowAttachments.Enabled = cbExternalEmail.Checked;
            this.cbLimitAttachmentSize.Enabled = (cbExternalEmail.Checked & cbAllowAttachments.Checked);
            this.nudLimitAttachmentSize.Enabled = (cbExternalEmail.Checked & cbAllowAttachments.Checked & cbLimitAttachmentSize.Checked);
            this.nudQuality.Enabled = cbImageCompression.Checked;
            this.cbIgnoreImageSize.Enabled = cbImageCompression.Checked;
            this.nudImageSize.Enabled = (cbImageCompression.Checked & cbIgnoreImageSize.Checked);
            this.cbIgnoreAnimatedGIFs.Enabled = cbImageCompression.Checked;

            // Unticking Enable Quota disables both group boxes and the daily usage option. Only
            // the number box for the selected limit type stays editable.
            this.quotaPeriodGroupBox.Enabled = enableQuotaCheckBox.Checked;
            this.quotaLimitsGroupBox.Enabled = enableQuotaCheckBox.Checked;
            this.messagesNumericUpDown.Enabled = enableQuotaCheckBox.Checked & messagesRadioButton.Checked;
            this.sizeNumericUpDown.Enabled = enableQuotaCheckBox.Checked & sizeRadioButton.Checked;
            this.sendDailyQuotaUsageCheckBox.Enabled = enableQuotaCheckBox.Checked;
        }

        /// <summary>
        /// Shared by several checkboxes and the quota limit radios. It recomputes every enabled
        /// state rather than only the one that changed.
        /// </summary>
        private void Handle_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // With no DAO nothing is saved. The Save button's DialogResult of OK still closes the
            // dialog.
            if (m_ifUserDataDAO != null)
            {
                if (ValidatePolicy())
                {
                    m_Policy.PolicyName = tbName.Text;
                    m_Policy.RemoteCommsAllowed = cbAllowRemoteComms.Checked;
                    m_Policy.MessagePreviewAllowed = cbAllowMessagePreview.Checked;
                    m_Policy.ConfigurationAllowed = cbAllowConfiguration.Checked;
                    m_Policy.OutboundMessageListAllowed = cbAllowOutboundMessageList.Checked;
                    m_Policy.OutboundMessageContentAllowed = cbAllowOutboundMessageContent.Checked;
                    m_Policy.RequestDeliveryReceipt = cbRequestDelivery.Checked;
                    m_Policy.RequestReadReceipt = cbRequestRead.Checked;
                    m_Policy.ApproveAutoHold = appoveAutoHoldCheckBox.Checked;
                    m_Policy.ExternalEmailAllowed = cbExternalEmail.Checked;
                    m_Policy.LimitEmailSize = cbLimitEmailSize.Checked;
                    // The decimal Value is cast to int, which drops any fractional part. The
                    // designer leaves DecimalPlaces at its default, so the values are whole
                    // numbers.
                    m_Policy.LimitEmailSizeValue = (int)nudLimitEmailSize.Value;
                    m_Policy.AllowAttachments = cbAllowAttachments.Checked;
                    m_Policy.LimitAttachmentSize = cbLimitAttachmentSize.Checked;
                    m_Policy.LimitAttachmentSizeValue = (int)nudLimitAttachmentSize.Value;
                    m_Policy.LimitTotalAttachmentsSize = limitTotalAttachmentsSizeCheckBox.Checked;
                    m_Policy.LimitTotalAttachmentsSizeValue = (int)totalAttachmentsSizeNumericUpDown.Value;
                    // Taken from the field kept by radioButton_CheckedChanged, not read again from
                    // the radio buttons.
                    m_Policy.ArchivePolicy = _archivePolicy;
                    m_Policy.ArchiveAfter = (int)nudArchiveAfter.Value;
                    m_Policy.PurgeAfter = (int)nudPurgeAfter.Value;
                    m_Policy.EnableQuota = enableQuotaCheckBox.Checked;
                    // A checked weekly button maps to Weekly, and anything else to Monthly. In the
                    // same way, a checked messages button maps to Messages, and anything else to
                    // Size.
                    m_Policy.QuotaPeriod = weeklyRadioButton.Checked ? QuotaPeriodType.Weekly : QuotaPeriodType.Monthly;
                    m_Policy.QuotaLimit = messagesRadioButton.Checked ? QuotaLimitType.Messages : QuotaLimitType.Size;
                    m_Policy.QuotaMessagesValue = (int)messagesNumericUpDown.Value;
                    m_Policy.QuotaSizeValue = (int)sizeNumericUpDown.Value;
                    m_Policy.SendDailyQuotaUsage = sendDailyQuotaUsageCheckBox.Checked;
                    m_Policy.AllowOverriding = allowOverridingCheckBox.Checked;

                    // Called only after every field has been copied, so the whole policy is saved
                    // at once.
                    m_ifUserDataDAO.SavePolicy(m_Policy);
                }
                else
                {
                    // Cancels the close that btnSave's DialogResult of OK would cause, keeping the
                    // dialog open with the epErrors message on tbName.
                    this.DialogResult = DialogResult.None;
                }
            }
        }

        /// <summary>
        /// Returns true only when the name is non-empty and either is the policy's current name in
        /// edit mode, or is unused and not "default". Otherwise it sets an error on tbName.
        /// </summary>
        private bool ValidatePolicy()
        {
            bool bRetValue = false;

            // Clears any earlier error so that a passing check leaves no stale marker.
            epErrors.SetError(this.tbName, string.Empty);

            if (this.tbName.TextLength > 0)
            {
                // The comparison is case-insensitive, so an unedited name in edit mode is accepted
                // without a lookup and does not clash with itself.
                if ((this.EditMode) && (this.tbName.Text.ToLower() == m_Policy.PolicyName.ToLower()))
                {
                    bRetValue = true;
                }
                else
                {
                    // tbName forces typed input to lower case, and "default" is refused even when
                    // GetPolicyByName returns null. A name of only spaces passes the length test
                    // above.
                    if ((m_ifUserDataDAO.GetPolicyByName(this.tbName.Text) == null) && (tbName.Text.ToLower() != "default"))
                    {
                        bRetValue = true;
                    }
                    else
                    {
                        epErrors.SetError(this.tbName, Properties.Resources.PolicyInUseError);
                    }
                }
            }
            else
            {
                epErrors.SetError(this.tbName, Properties.Resources.NameBlankError);
            }

            return bRetValue;
        }

        private void tbName_TextChanged(object sender, System.EventArgs e)
        {
            UpdateFormCaption();
        }

        private void UpdateFormCaption()
        {
            // Produces text of the form "ModeType Caption: name", with the mode and caption taken
            // from the base form.
            this.Text = string.Format("{0} {1}: {2}", this.ModeType, this.Caption, this.tbName.Text);
        }

        /// <summary>
        /// Wired to the three archive radios. Each click raises it twice, once for the button
        /// losing its check and once for the one gaining it, and each call re-reads which button is
        /// checked, so the final state always matches the checked one.
        /// </summary>
        private void radioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!(sender is RadioButton))
            {
                return;
            }
            else
            {
                // None: both month boxes are disabled.
                if (this.rbNoArchive.Checked == true)
                {
                    _archivePolicy = 0;
                    this.nudArchiveAfter.Enabled = false;
                    this.nudPurgeAfter.Enabled = false;
                    this.lblPurgeWarning.Visible = false;
                }
                // Archive: only the archive-after box is editable.
                if (this.rbArchive.Checked == true)
                {
                    _archivePolicy = 1;
                    this.nudArchiveAfter.Enabled = true;
                    this.nudPurgeAfter.Enabled = false;
                    this.lblPurgeWarning.Visible = false;
                }
                // Purge: only the purge-after box is editable, and the red warning that purged
                // messages are deleted permanently is shown.
                if (this.rbPurge.Checked == true)
                {
                    _archivePolicy = 2;
                    this.nudArchiveAfter.Enabled = false;
                    this.nudPurgeAfter.Enabled = true;
                    this.lblPurgeWarning.Visible = true;
                }
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Archive and purge delays are limited to 1–84 months, the size and quota
        /// boxes to 25000, and tbName to lower case. The dependent checkboxes are wired to
        /// Handle_CheckedChanged, and the archive radios to radioButton_CheckedChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.tabUserPolicy = new System.Windows.Forms.TabControl();
            this.tabPageAccess = new System.Windows.Forms.TabPage();
            this.gbAccess = new System.Windows.Forms.GroupBox();
            this.cbAllowOutboundMessageContent = new System.Windows.Forms.CheckBox();
            this.cbAllowOutboundMessageList = new System.Windows.Forms.CheckBox();
            this.cbAllowMessagePreview = new System.Windows.Forms.CheckBox();
            this.cbAllowConfiguration = new System.Windows.Forms.CheckBox();
            this.cbAllowRemoteComms = new System.Windows.Forms.CheckBox();
            this.tabPageEmail = new System.Windows.Forms.TabPage();
            this.gbEmail = new System.Windows.Forms.GroupBox();
            this.totalAttachmentsSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.limitTotalAttachmentsSizeCheckBox = new System.Windows.Forms.CheckBox();
            this.appoveAutoHoldCheckBox = new System.Windows.Forms.CheckBox();
            this.nudLimitAttachmentSize = new System.Windows.Forms.NumericUpDown();
            this.nudLimitEmailSize = new System.Windows.Forms.NumericUpDown();
            this.cbLimitAttachmentSize = new System.Windows.Forms.CheckBox();
            this.cbAllowAttachments = new System.Windows.Forms.CheckBox();
            this.cbLimitEmailSize = new System.Windows.Forms.CheckBox();
            this.cbExternalEmail = new System.Windows.Forms.CheckBox();
            this.cbRequestRead = new System.Windows.Forms.CheckBox();
            this.cbRequestDelivery = new System.Windows.Forms.CheckBox();
            this.quotaTabPage = new System.Windows.Forms.TabPage();
            this.sendDailyQuotaUsageCheckBox = new System.Windows.Forms.CheckBox();
            this.quotaLimitsGroupBox = new System.Windows.Forms.GroupBox();
            this.sizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.messagesNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.sizeRadioButton = new System.Windows.Forms.RadioButton();
            this.messagesRadioButton = new System.Windows.Forms.RadioButton();
            this.quotaPeriodGroupBox = new System.Windows.Forms.GroupBox();
            this.weeklyRadioButton = new System.Windows.Forms.RadioButton();
            this.monthlyRadioButton = new System.Windows.Forms.RadioButton();
            this.enableQuotaCheckBox = new System.Windows.Forms.CheckBox();
            this.tabPageImapEmailArchive = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblPurgeWarning = new System.Windows.Forms.Label();
            this.rbPurge = new System.Windows.Forms.RadioButton();
            this.rbArchive = new System.Windows.Forms.RadioButton();
            this.rbNoArchive = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.nudPurgeAfter = new System.Windows.Forms.NumericUpDown();
            this.nudArchiveAfter = new System.Windows.Forms.NumericUpDown();
            this.tabPageImgCompression = new System.Windows.Forms.TabPage();
            this.gbImageCompression = new System.Windows.Forms.GroupBox();
            this.lblDefaultImage = new System.Windows.Forms.Label();
            this.nudQuality = new System.Windows.Forms.NumericUpDown();
            this.cbIgnoreImageSize = new System.Windows.Forms.CheckBox();
            this.nudImageSize = new System.Windows.Forms.NumericUpDown();
            this.lblImageSizekB = new System.Windows.Forms.Label();
            this.cbIgnoreAnimatedGIFs = new System.Windows.Forms.CheckBox();
            this.cbImageCompression = new System.Windows.Forms.CheckBox();
            this.allowOverridingCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.tabUserPolicy.SuspendLayout();
            this.tabPageAccess.SuspendLayout();
            this.gbAccess.SuspendLayout();
            this.tabPageEmail.SuspendLayout();
            this.gbEmail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.totalAttachmentsSizeNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLimitAttachmentSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLimitEmailSize)).BeginInit();
            this.quotaTabPage.SuspendLayout();
            this.quotaLimitsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sizeNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.messagesNumericUpDown)).BeginInit();
            this.quotaPeriodGroupBox.SuspendLayout();
            this.tabPageImapEmailArchive.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPurgeAfter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudArchiveAfter)).BeginInit();
            this.tabPageImgCompression.SuspendLayout();
            this.gbImageCompression.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudQuality)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudImageSize)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(35, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "&Name";
            // 
            // tbName
            // 
            this.tbName.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.tbName.Location = new System.Drawing.Point(53, 12);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(339, 20);
            this.tbName.TabIndex = 1;
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(321, 351);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Location = new System.Drawing.Point(237, 351);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // tabUserPolicy
            // 
            this.tabUserPolicy.Controls.Add(this.tabPageAccess);
            this.tabUserPolicy.Controls.Add(this.tabPageEmail);
            this.tabUserPolicy.Controls.Add(this.quotaTabPage);
            this.tabUserPolicy.Controls.Add(this.tabPageImapEmailArchive);
            this.tabUserPolicy.Controls.Add(this.tabPageImgCompression);
            this.tabUserPolicy.Location = new System.Drawing.Point(15, 48);
            this.tabUserPolicy.Name = "tabUserPolicy";
            this.tabUserPolicy.SelectedIndex = 0;
            this.tabUserPolicy.Size = new System.Drawing.Size(381, 297);
            this.tabUserPolicy.TabIndex = 3;
            // 
            // tabPageAccess
            // 
            this.tabPageAccess.Controls.Add(this.gbAccess);
            this.tabPageAccess.Location = new System.Drawing.Point(4, 22);
            this.tabPageAccess.Name = "tabPageAccess";
            this.tabPageAccess.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAccess.Size = new System.Drawing.Size(373, 246);
            this.tabPageAccess.TabIndex = 0;
            this.tabPageAccess.Text = "Access";
            this.tabPageAccess.UseVisualStyleBackColor = true;
            // 
            // gbAccess
            // 
            this.gbAccess.Controls.Add(this.cbAllowOutboundMessageContent);
            this.gbAccess.Controls.Add(this.cbAllowOutboundMessageList);
            this.gbAccess.Controls.Add(this.cbAllowMessagePreview);
            this.gbAccess.Controls.Add(this.cbAllowConfiguration);
            this.gbAccess.Controls.Add(this.cbAllowRemoteComms);
            this.gbAccess.Location = new System.Drawing.Point(15, 15);
            this.gbAccess.Name = "gbAccess";
            this.gbAccess.Size = new System.Drawing.Size(345, 217);
            this.gbAccess.TabIndex = 3;
            this.gbAccess.TabStop = false;
            // 
            // cbAllowOutboundMessageContent
            // 
            this.cbAllowOutboundMessageContent.AutoSize = true;
            this.cbAllowOutboundMessageContent.Location = new System.Drawing.Point(25, 111);
            this.cbAllowOutboundMessageContent.Name = "cbAllowOutboundMessageContent";
            this.cbAllowOutboundMessageContent.Size = new System.Drawing.Size(239, 17);
            this.cbAllowOutboundMessageContent.TabIndex = 4;
            this.cbAllowOutboundMessageContent.Text = "Allow Vie&wing of Outbound Message Content";
            this.cbAllowOutboundMessageContent.UseVisualStyleBackColor = true;
            // 
            // cbAllowOutboundMessageList
            // 
            this.cbAllowOutboundMessageList.AutoSize = true;
            this.cbAllowOutboundMessageList.Location = new System.Drawing.Point(6, 88);
            this.cbAllowOutboundMessageList.Name = "cbAllowOutboundMessageList";
            this.cbAllowOutboundMessageList.Size = new System.Drawing.Size(218, 17);
            this.cbAllowOutboundMessageList.TabIndex = 3;
            this.cbAllowOutboundMessageList.Text = "Allow &Viewing of Outbound Message List";
            this.cbAllowOutboundMessageList.UseVisualStyleBackColor = true;
            this.cbAllowOutboundMessageList.CheckedChanged += new System.EventHandler(this.Handle_CheckedChanged);
            // 
            // cbAllowMessagePreview
            // 
            this.cbAllowMessagePreview.AutoSize = true;
            this.cbAllowMessagePreview.Location = new System.Drawing.Point(25, 42);
            this.cbAllowMessagePreview.Name = "cbAllowMessagePreview";
            this.cbAllowMessagePreview.Size = new System.Drawing.Size(183, 17);
            this.cbAllowMessagePreview.TabIndex = 1;
            this.cbAllowMessagePreview.Text = "Allow &Message Preview Sessions";
            this.cbAllowMessagePreview.UseVisualStyleBackColor = true;
            // 
            // cbAllowConfiguration
            // 
            this.cbAllowConfiguration.AutoSize = true;
            this.cbAllowConfiguration.Location = new System.Drawing.Point(6, 65);
            this.cbAllowConfiguration.Name = "cbAllowConfiguration";
            this.cbAllowConfiguration.Size = new System.Drawing.Size(116, 17);
            this.cbAllowConfiguration.TabIndex = 2;
            this.cbAllowConfiguration.Text = "Allow &Configuration";
            this.cbAllowConfiguration.UseVisualStyleBackColor = true;
            // 
            // cbAllowRemoteComms
            // 
            this.cbAllowRemoteComms.AutoSize = true;
            this.cbAllowRemoteComms.Location = new System.Drawing.Point(6, 19);
            this.cbAllowRemoteComms.Name = "cbAllowRemoteComms";
            this.cbAllowRemoteComms.Size = new System.Drawing.Size(171, 17);
            this.cbAllowRemoteComms.TabIndex = 0;
            this.cbAllowRemoteComms.Text = "&Allow Remote Communications";
            this.cbAllowRemoteComms.UseVisualStyleBackColor = true;
            this.cbAllowRemoteComms.CheckedChanged += new System.EventHandler(this.Handle_CheckedChanged);
            // 
            // tabPageEmail
            // 
            this.tabPageEmail.Controls.Add(this.gbEmail);
            this.tabPageEmail.Location = new System.Drawing.Point(4, 22);
            this.tabPageEmail.Name = "tabPageEmail";
            this.tabPageEmail.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageEmail.Size = new System.Drawing.Size(373, 271);
            this.tabPageEmail.TabIndex = 1;
            this.tabPageEmail.Text = "Email";
            this.tabPageEmail.UseVisualStyleBackColor = true;
            // 
            // gbEmail
            // 
            this.gbEmail.Controls.Add(this.allowOverridingCheckBox);
            this.gbEmail.Controls.Add(this.totalAttachmentsSizeNumericUpDown);
            this.gbEmail.Controls.Add(this.limitTotalAttachmentsSizeCheckBox);
            this.gbEmail.Controls.Add(this.appoveAutoHoldCheckBox);
            this.gbEmail.Controls.Add(this.nudLimitAttachmentSize);
            this.gbEmail.Controls.Add(this.nudLimitEmailSize);
            this.gbEmail.Controls.Add(this.cbLimitAttachmentSize);
            this.gbEmail.Controls.Add(this.cbAllowAttachments);
            this.gbEmail.Controls.Add(this.cbLimitEmailSize);
            this.gbEmail.Controls.Add(this.cbExternalEmail);
            this.gbEmail.Controls.Add(this.cbRequestRead);
            this.gbEmail.Controls.Add(this.cbRequestDelivery);
            this.gbEmail.Location = new System.Drawing.Point(15, 15);
            this.gbEmail.Name = "gbEmail";
            this.gbEmail.Size = new System.Drawing.Size(345, 250);
            this.gbEmail.TabIndex = 4;
            this.gbEmail.TabStop = false;
            // 
            // totalAttachmentsSizeNumericUpDown
            // 
            this.totalAttachmentsSizeNumericUpDown.Location = new System.Drawing.Point(238, 182);
            this.totalAttachmentsSizeNumericUpDown.Maximum = new decimal(new int[] { 25000, 0, 0, 0 });
            this.totalAttachmentsSizeNumericUpDown.Name = "totalAttachmentsSizeNumericUpDown";
            this.totalAttachmentsSizeNumericUpDown.Size = new System.Drawing.Size(64, 20);
            this.totalAttachmentsSizeNumericUpDown.TabIndex = 10;
            // 
            // limitTotalAttachmentsSizeCheckBox
            // 
            this.limitTotalAttachmentsSizeCheckBox.AutoSize = true;
            this.limitTotalAttachmentsSizeCheckBox.Location = new System.Drawing.Point(46, 183);
            this.limitTotalAttachmentsSizeCheckBox.Name = "limitTotalAttachmentsSizeCheckBox";
            this.limitTotalAttachmentsSizeCheckBox.Size = new System.Drawing.Size(174, 17);
            this.limitTotalAttachmentsSizeCheckBox.TabIndex = 9;
            this.limitTotalAttachmentsSizeCheckBox.Text = "L&imit total attachments size (kB)";
            this.limitTotalAttachmentsSizeCheckBox.UseVisualStyleBackColor = true;
            // 
            // appoveAutoHoldCheckBox
            // 
            this.appoveAutoHoldCheckBox.AutoSize = true;
            this.appoveAutoHoldCheckBox.Location = new System.Drawing.Point(6, 65);
            this.appoveAutoHoldCheckBox.Name = "appoveAutoHoldCheckBox";
            this.appoveAutoHoldCheckBox.Size = new System.Drawing.Size(167, 17);
            this.appoveAutoHoldCheckBox.TabIndex = 2;
            this.appoveAutoHoldCheckBox.Text = "Appro&ve Auto Hold Messages";
            this.appoveAutoHoldCheckBox.UseVisualStyleBackColor = true;
            // 
            // nudLimitAttachmentSize
            // 
            this.nudLimitAttachmentSize.Location = new System.Drawing.Point(238, 156);
            this.nudLimitAttachmentSize.Maximum = new decimal(new int[] { 25000, 0, 0, 0 });
            this.nudLimitAttachmentSize.Name = "nudLimitAttachmentSize";
            this.nudLimitAttachmentSize.Size = new System.Drawing.Size(64, 20);
            this.nudLimitAttachmentSize.TabIndex = 8;
            // 
            // nudLimitEmailSize
            // 
            this.nudLimitEmailSize.Location = new System.Drawing.Point(238, 110);
            this.nudLimitEmailSize.Maximum = new decimal(new int[] { 25000, 0, 0, 0 });
            this.nudLimitEmailSize.Name = "nudLimitEmailSize";
            this.nudLimitEmailSize.Size = new System.Drawing.Size(64, 20);
            this.nudLimitEmailSize.TabIndex = 5;
            // 
            // cbLimitAttachmentSize
            // 
            this.cbLimitAttachmentSize.AutoSize = true;
            this.cbLimitAttachmentSize.Location = new System.Drawing.Point(46, 157);
            this.cbLimitAttachmentSize.Name = "cbLimitAttachmentSize";
            this.cbLimitAttachmentSize.Size = new System.Drawing.Size(186, 17);
            this.cbLimitAttachmentSize.TabIndex = 7;
            this.cbLimitAttachmentSize.Text = "L&imit external attachment size (kB)";
            this.cbLimitAttachmentSize.UseVisualStyleBackColor = true;
            this.cbLimitAttachmentSize.CheckedChanged += new System.EventHandler(this.Handle_CheckedChanged);
            // 
            // cbAllowAttachments
            // 
            this.cbAllowAttachments.AutoSize = true;
            this.cbAllowAttachments.Location = new System.Drawing.Point(25, 134);
            this.cbAllowAttachments.Name = "cbAllowAttachments";
            this.cbAllowAttachments.Size = new System.Drawing.Size(113, 17);
            this.cbAllowAttachments.TabIndex = 6;
            this.cbAllowAttachments.Text = "All&ow Attachments";
            this.cbAllowAttachments.UseVisualStyleBackColor = true;
            this.cbAllowAttachments.CheckedChanged += new System.EventHandler(this.Handle_CheckedChanged);
            // 
            // cbLimitEmailSize
            // 
            this.cbLimitEmailSize.AutoSize = true;
            this.cbLimitEmailSize.Location = new System.Drawing.Point(25, 111);
            this.cbLimitEmailSize.Name = "cbLimitEmailSize";
            this.cbLimitEmailSize.Size = new System.Drawing.Size(151, 17);
            this.cbLimitEmailSize.TabIndex = 4;
            this.cbLimitEmailSize.Text = "&Limit external mail size (kB)";
            this.cbLimitEmailSize.UseVisualStyleBackColor = true;
            this.cbLimitEmailSize.CheckedChanged += new System.EventHandler(this.Handle_CheckedChanged);
            // 
            // cbExternalEmail
            // 
            this.cbExternalEmail.AutoSize = true;
            this.cbExternalEmail.Location = new System.Drawing.Point(6, 88);
            this.cbExternalEmail.Name = "cbExternalEmail";
            this.cbExternalEmail.Size = new System.Drawing.Size(132, 17);
            this.cbExternalEmail.TabIndex = 3;
            this.cbExternalEmail.Text = "&External Email Allowed";
            this.cbExternalEmail.UseVisualStyleBackColor = true;
            this.cbExternalEmail.CheckedChanged += new System.EventHandler(this.Handle_CheckedChanged);
            // 
            // cbRequestRead
            // 
            this.cbRequestRead.AutoSize = true;
            this.cbRequestRead.Location = new System.Drawing.Point(6, 42);
            this.cbRequestRead.Name = "cbRequestRead";
            this.cbRequestRead.Size = new System.Drawing.Size(139, 17);
            this.cbRequestRead.TabIndex = 1;
            this.cbRequestRead.Text = "Re&quest 'Read Receipt'";
            this.cbRequestRead.UseVisualStyleBackColor = true;
            // 
            // cbRequestDelivery
            // 
            this.cbRequestDelivery.AutoSize = true;
            this.cbRequestDelivery.Location = new System.Drawing.Point(6, 19);
            this.cbRequestDelivery.Name = "cbRequestDelivery";
            this.cbRequestDelivery.Size = new System.Drawing.Size(151, 17);
            this.cbRequestDelivery.TabIndex = 0;
            this.cbRequestDelivery.Text = "&Request 'Delivery Receipt'";
            this.cbRequestDelivery.UseVisualStyleBackColor = true;
            // 
            // quotaTabPage
            // 
            this.quotaTabPage.Controls.Add(this.sendDailyQuotaUsageCheckBox);
            this.quotaTabPage.Controls.Add(this.quotaLimitsGroupBox);
            this.quotaTabPage.Controls.Add(this.quotaPeriodGroupBox);
            this.quotaTabPage.Controls.Add(this.enableQuotaCheckBox);
            this.quotaTabPage.Location = new System.Drawing.Point(4, 22);
            this.quotaTabPage.Name = "quotaTabPage";
            this.quotaTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.quotaTabPage.Size = new System.Drawing.Size(373, 246);
            this.quotaTabPage.TabIndex = 4;
            this.quotaTabPage.Text = "Quota";
            this.quotaTabPage.UseVisualStyleBackColor = true;
            // 
            // sendDailyQuotaUsageCheckBox
            // 
            this.sendDailyQuotaUsageCheckBox.AutoSize = true;
            this.sendDailyQuotaUsageCheckBox.Location = new System.Drawing.Point(34, 208);
            this.sendDailyQuotaUsageCheckBox.Name = "sendDailyQuotaUsageCheckBox";
            this.sendDailyQuotaUsageCheckBox.Size = new System.Drawing.Size(143, 17);
            this.sendDailyQuotaUsageCheckBox.TabIndex = 3;
            this.sendDailyQuotaUsageCheckBox.Text = "Send Daily Quota Usage";
            this.sendDailyQuotaUsageCheckBox.UseVisualStyleBackColor = true;
            // 
            // quotaLimitsGroupBox
            // 
            this.quotaLimitsGroupBox.Controls.Add(this.sizeNumericUpDown);
            this.quotaLimitsGroupBox.Controls.Add(this.messagesNumericUpDown);
            this.quotaLimitsGroupBox.Controls.Add(this.sizeRadioButton);
            this.quotaLimitsGroupBox.Controls.Add(this.messagesRadioButton);
            this.quotaLimitsGroupBox.Location = new System.Drawing.Point(34, 119);
            this.quotaLimitsGroupBox.Name = "quotaLimitsGroupBox";
            this.quotaLimitsGroupBox.Size = new System.Drawing.Size(333, 83);
            this.quotaLimitsGroupBox.TabIndex = 2;
            this.quotaLimitsGroupBox.TabStop = false;
            this.quotaLimitsGroupBox.Text = "Quota Limits";
            // 
            // sizeNumericUpDown
            // 
            this.sizeNumericUpDown.Location = new System.Drawing.Point(253, 45);
            this.sizeNumericUpDown.Maximum = new decimal(new int[] { 25000, 0, 0, 0 });
            this.sizeNumericUpDown.Name = "sizeNumericUpDown";
            this.sizeNumericUpDown.Size = new System.Drawing.Size(64, 20);
            this.sizeNumericUpDown.TabIndex = 3;
            // 
            // messagesNumericUpDown
            // 
            this.messagesNumericUpDown.Location = new System.Drawing.Point(253, 19);
            this.messagesNumericUpDown.Maximum = new decimal(new int[] { 25000, 0, 0, 0 });
            this.messagesNumericUpDown.Name = "messagesNumericUpDown";
            this.messagesNumericUpDown.Size = new System.Drawing.Size(64, 20);
            this.messagesNumericUpDown.TabIndex = 1;
            // 
            // sizeRadioButton
            // 
            this.sizeRadioButton.AutoSize = true;
            this.sizeRadioButton.Location = new System.Drawing.Point(15, 45);
            this.sizeRadioButton.Name = "sizeRadioButton";
            this.sizeRadioButton.Size = new System.Drawing.Size(200, 17);
            this.sizeRadioButton.TabIndex = 2;
            this.sizeRadioButton.Text = "Limit total size of messages sent (MB)";
            this.sizeRadioButton.UseVisualStyleBackColor = true;
            this.sizeRadioButton.CheckedChanged += new System.EventHandler(this.Handle_CheckedChanged);
            // 
            // messagesRadioButton
            // 
            this.messagesRadioButton.AutoSize = true;
            this.messagesRadioButton.Checked = true;
            this.messagesRadioButton.Location = new System.Drawing.Point(15, 19);
            this.messagesRadioButton.Name = "messagesRadioButton";
            this.messagesRadioButton.Size = new System.Drawing.Size(192, 17);
            this.messagesRadioButton.TabIndex = 0;
            this.messagesRadioButton.TabStop = true;
            this.messagesRadioButton.Text = "Limit total number of messages sent";
            this.messagesRadioButton.UseVisualStyleBackColor = true;
            this.messagesRadioButton.CheckedChanged += new System.EventHandler(this.Handle_CheckedChanged);
            // 
            // quotaPeriodGroupBox
            // 
            this.quotaPeriodGroupBox.Controls.Add(this.weeklyRadioButton);
            this.quotaPeriodGroupBox.Controls.Add(this.monthlyRadioButton);
            this.quotaPeriodGroupBox.Location = new System.Drawing.Point(34, 38);
            this.quotaPeriodGroupBox.Name = "quotaPeriodGroupBox";
            this.quotaPeriodGroupBox.Size = new System.Drawing.Size(333, 75);
            this.quotaPeriodGroupBox.TabIndex = 1;
            this.quotaPeriodGroupBox.TabStop = false;
            this.quotaPeriodGroupBox.Text = "Quota Period";
            // 
            // weeklyRadioButton
            // 
            this.weeklyRadioButton.AutoSize = true;
            this.weeklyRadioButton.Checked = true;
            this.weeklyRadioButton.Location = new System.Drawing.Point(15, 19);
            this.weeklyRadioButton.Name = "weeklyRadioButton";
            this.weeklyRadioButton.Size = new System.Drawing.Size(61, 17);
            this.weeklyRadioButton.TabIndex = 0;
            this.weeklyRadioButton.TabStop = true;
            this.weeklyRadioButton.Text = "Weekly";
            this.weeklyRadioButton.UseVisualStyleBackColor = true;
            // 
            // monthlyRadioButton
            // 
            this.monthlyRadioButton.AutoSize = true;
            this.monthlyRadioButton.Location = new System.Drawing.Point(15, 42);
            this.monthlyRadioButton.Name = "monthlyRadioButton";
            this.monthlyRadioButton.Size = new System.Drawing.Size(62, 17);
            this.monthlyRadioButton.TabIndex = 1;
            this.monthlyRadioButton.Text = "Monthly";
            this.monthlyRadioButton.UseVisualStyleBackColor = true;
            // 
            // enableQuotaCheckBox
            // 
            this.enableQuotaCheckBox.AutoSize = true;
            this.enableQuotaCheckBox.Location = new System.Drawing.Point(15, 15);
            this.enableQuotaCheckBox.Name = "enableQuotaCheckBox";
            this.enableQuotaCheckBox.Size = new System.Drawing.Size(91, 17);
            this.enableQuotaCheckBox.TabIndex = 0;
            this.enableQuotaCheckBox.Text = "Enable Quota";
            this.enableQuotaCheckBox.UseVisualStyleBackColor = true;
            this.enableQuotaCheckBox.CheckedChanged += new System.EventHandler(this.Handle_CheckedChanged);
            // 
            // tabPageImapEmailArchive
            // 
            this.tabPageImapEmailArchive.Controls.Add(this.groupBox1);
            this.tabPageImapEmailArchive.Location = new System.Drawing.Point(4, 22);
            this.tabPageImapEmailArchive.Name = "tabPageImapEmailArchive";
            this.tabPageImapEmailArchive.Size = new System.Drawing.Size(373, 246);
            this.tabPageImapEmailArchive.TabIndex = 2;
            this.tabPageImapEmailArchive.Text = "Auto Archive";
            this.tabPageImapEmailArchive.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblPurgeWarning);
            this.groupBox1.Controls.Add(this.rbPurge);
            this.groupBox1.Controls.Add(this.rbArchive);
            this.groupBox1.Controls.Add(this.rbNoArchive);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.nudPurgeAfter);
            this.groupBox1.Controls.Add(this.nudArchiveAfter);
            this.groupBox1.Location = new System.Drawing.Point(15, 15);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(345, 217);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // lblPurgeWarning
            // 
            this.lblPurgeWarning.AutoSize = true;
            this.lblPurgeWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F);
            this.lblPurgeWarning.ForeColor = System.Drawing.Color.Red;
            this.lblPurgeWarning.Location = new System.Drawing.Point(3, 90);
            this.lblPurgeWarning.Name = "lblPurgeWarning";
            this.lblPurgeWarning.Size = new System.Drawing.Size(334, 16);
            this.lblPurgeWarning.TabIndex = 10;
            this.lblPurgeWarning.Text = "Messages that are purged, will be deleted permanently";
            this.lblPurgeWarning.Visible = false;
            // 
            // rbPurge
            // 
            this.rbPurge.AutoSize = true;
            this.rbPurge.Location = new System.Drawing.Point(6, 67);
            this.rbPurge.Name = "rbPurge";
            this.rbPurge.Size = new System.Drawing.Size(176, 17);
            this.rbPurge.TabIndex = 9;
            this.rbPurge.Text = "Purge items in your mailbox after";
            this.rbPurge.UseVisualStyleBackColor = true;
            this.rbPurge.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // rbArchive
            // 
            this.rbArchive.AutoSize = true;
            this.rbArchive.Location = new System.Drawing.Point(6, 44);
            this.rbArchive.Name = "rbArchive";
            this.rbArchive.Size = new System.Drawing.Size(184, 17);
            this.rbArchive.TabIndex = 8;
            this.rbArchive.Text = "Archive items in your mailbox after";
            this.rbArchive.UseVisualStyleBackColor = true;
            this.rbArchive.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // rbNoArchive
            // 
            this.rbNoArchive.AutoSize = true;
            this.rbNoArchive.Checked = true;
            this.rbNoArchive.Location = new System.Drawing.Point(6, 19);
            this.rbNoArchive.Name = "rbNoArchive";
            this.rbNoArchive.Size = new System.Drawing.Size(152, 17);
            this.rbNoArchive.TabIndex = 7;
            this.rbNoArchive.TabStop = true;
            this.rbNoArchive.Text = "Do not archive this mailbox";
            this.rbNoArchive.UseVisualStyleBackColor = true;
            this.rbNoArchive.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(284, 69);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Month(s)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(284, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Month(s)";
            // 
            // nudPurgeAfter
            // 
            this.nudPurgeAfter.Enabled = false;
            this.nudPurgeAfter.Location = new System.Drawing.Point(215, 67);
            this.nudPurgeAfter.Maximum = new decimal(new int[] { 84, 0, 0, 0 });
            this.nudPurgeAfter.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudPurgeAfter.Name = "nudPurgeAfter";
            this.nudPurgeAfter.Size = new System.Drawing.Size(64, 20);
            this.nudPurgeAfter.TabIndex = 4;
            this.nudPurgeAfter.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudPurgeAfter.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // nudArchiveAfter
            // 
            this.nudArchiveAfter.Enabled = false;
            this.nudArchiveAfter.Location = new System.Drawing.Point(215, 44);
            this.nudArchiveAfter.Maximum = new decimal(new int[] { 84, 0, 0, 0 });
            this.nudArchiveAfter.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudArchiveAfter.Name = "nudArchiveAfter";
            this.nudArchiveAfter.Size = new System.Drawing.Size(64, 20);
            this.nudArchiveAfter.TabIndex = 2;
            this.nudArchiveAfter.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudArchiveAfter.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // tabPageImgCompression
            // 
            this.tabPageImgCompression.Controls.Add(this.gbImageCompression);
            this.tabPageImgCompression.Location = new System.Drawing.Point(4, 22);
            this.tabPageImgCompression.Name = "tabPageImgCompression";
            this.tabPageImgCompression.Size = new System.Drawing.Size(373, 246);
            this.tabPageImgCompression.TabIndex = 3;
            this.tabPageImgCompression.Text = "Image Compression";
            this.tabPageImgCompression.UseVisualStyleBackColor = true;
            // 
            // gbImageCompression
            // 
            this.gbImageCompression.Controls.Add(this.lblDefaultImage);
            this.gbImageCompression.Controls.Add(this.nudQuality);
            this.gbImageCompression.Controls.Add(this.cbIgnoreImageSize);
            this.gbImageCompression.Controls.Add(this.nudImageSize);
            this.gbImageCompression.Controls.Add(this.lblImageSizekB);
            this.gbImageCompression.Controls.Add(this.cbIgnoreAnimatedGIFs);
            this.gbImageCompression.Controls.Add(this.cbImageCompression);
            this.gbImageCompression.Location = new System.Drawing.Point(15, 15);
            this.gbImageCompression.Name = "gbImageCompression";
            this.gbImageCompression.Size = new System.Drawing.Size(345, 217);
            this.gbImageCompression.TabIndex = 3;
            this.gbImageCompression.TabStop = false;
            // 
            // lblDefaultImage
            // 
            this.lblDefaultImage.AutoSize = true;
            this.lblDefaultImage.Location = new System.Drawing.Point(22, 49);
            this.lblDefaultImage.Name = "lblDefaultImage";
            this.lblDefaultImage.Size = new System.Drawing.Size(111, 13);
            this.lblDefaultImage.TabIndex = 1;
            this.lblDefaultImage.Text = "Default Image Quality:";
            // 
            // nudQuality
            // 
            this.nudQuality.Location = new System.Drawing.Point(238, 47);
            this.nudQuality.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudQuality.Name = "nudQuality";
            this.nudQuality.Size = new System.Drawing.Size(41, 20);
            this.nudQuality.TabIndex = 2;
            this.nudQuality.Value = new decimal(new int[] { 25, 0, 0, 0 });
            // 
            // cbIgnoreImageSize
            // 
            this.cbIgnoreImageSize.AutoSize = true;
            this.cbIgnoreImageSize.Location = new System.Drawing.Point(25, 73);
            this.cbIgnoreImageSize.Name = "cbIgnoreImageSize";
            this.cbIgnoreImageSize.Size = new System.Drawing.Size(151, 17);
            this.cbIgnoreImageSize.TabIndex = 3;
            this.cbIgnoreImageSize.Text = "Ignore images smaller than";
            this.cbIgnoreImageSize.UseVisualStyleBackColor = true;
            // 
            // nudImageSize
            // 
            this.nudImageSize.Location = new System.Drawing.Point(238, 72);
            this.nudImageSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudImageSize.Name = "nudImageSize";
            this.nudImageSize.Size = new System.Drawing.Size(41, 20);
            this.nudImageSize.TabIndex = 4;
            this.nudImageSize.Value = new decimal(new int[] { 20, 0, 0, 0 });
            // 
            // lblImageSizekB
            // 
            this.lblImageSizekB.AutoSize = true;
            this.lblImageSizekB.Location = new System.Drawing.Point(282, 74);
            this.lblImageSizekB.Name = "lblImageSizekB";
            this.lblImageSizekB.Size = new System.Drawing.Size(20, 13);
            this.lblImageSizekB.TabIndex = 5;
            this.lblImageSizekB.Text = "kB";
            // 
            // cbIgnoreAnimatedGIFs
            // 
            this.cbIgnoreAnimatedGIFs.AutoSize = true;
            this.cbIgnoreAnimatedGIFs.Location = new System.Drawing.Point(25, 96);
            this.cbIgnoreAnimatedGIFs.Name = "cbIgnoreAnimatedGIFs";
            this.cbIgnoreAnimatedGIFs.Size = new System.Drawing.Size(128, 17);
            this.cbIgnoreAnimatedGIFs.TabIndex = 6;
            this.cbIgnoreAnimatedGIFs.Text = "Ignore Animated GIFs";
            this.cbIgnoreAnimatedGIFs.UseVisualStyleBackColor = true;
            // 
            // cbImageCompression
            // 
            this.cbImageCompression.AutoSize = true;
            this.cbImageCompression.Location = new System.Drawing.Point(6, 19);
            this.cbImageCompression.Name = "cbImageCompression";
            this.cbImageCompression.Size = new System.Drawing.Size(154, 17);
            this.cbImageCompression.TabIndex = 0;
            this.cbImageCompression.Text = "Enable Image Compression";
            this.cbImageCompression.UseVisualStyleBackColor = true;
            // 
            // allowOverridingCheckBox
            // 
            this.allowOverridingCheckBox.AutoSize = true;
            this.allowOverridingCheckBox.Location = new System.Drawing.Point(6, 208);
            this.allowOverridingCheckBox.Name = "allowOverridingCheckBox";
            this.allowOverridingCheckBox.Size = new System.Drawing.Size(192, 17);
            this.allowOverridingCheckBox.TabIndex = 11;
            this.allowOverridingCheckBox.Text = "Allo&w Overriding By Outbound Filter";
            this.allowOverridingCheckBox.UseVisualStyleBackColor = true;
            // 
            // PolicyEditForm
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(408, 382);
            this.Controls.Add(this.tabUserPolicy);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.btnSave);
            this.Name = "PolicyEditForm";
            this.Text = "User Policy";
            this.Load += new System.EventHandler(this.PolicyEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.tabUserPolicy.ResumeLayout(false);
            this.tabPageAccess.ResumeLayout(false);
            this.gbAccess.ResumeLayout(false);
            this.gbAccess.PerformLayout();
            this.tabPageEmail.ResumeLayout(false);
            this.gbEmail.ResumeLayout(false);
            this.gbEmail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.totalAttachmentsSizeNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLimitAttachmentSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLimitEmailSize)).EndInit();
            this.quotaTabPage.ResumeLayout(false);
            this.quotaTabPage.PerformLayout();
            this.quotaLimitsGroupBox.ResumeLayout(false);
            this.quotaLimitsGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sizeNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.messagesNumericUpDown)).EndInit();
            this.quotaPeriodGroupBox.ResumeLayout(false);
            this.quotaPeriodGroupBox.PerformLayout();
            this.tabPageImapEmailArchive.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPurgeAfter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudArchiveAfter)).EndInit();
            this.tabPageImgCompression.ResumeLayout(false);
            this.gbImageCompression.ResumeLayout(false);
            this.gbImageCompression.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudQuality)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudImageSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
