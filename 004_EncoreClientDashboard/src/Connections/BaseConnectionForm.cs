/*
 * Edits one connection's settings in a dialog, as the base of the connection editors. On Load a
 * copied connection is first converted through GetSettings, its name is remembered, SetupForm
 * fills the lists, SetupFields shows the values and the caption is set. SetupForm must run before
 * SetupFields, because SetupFields selects among the items SetupForm added. Choosing another
 * terminal replaces the settings object with one built from that terminal and shows it again. Save
 * runs ValidateForm and then SaveSettings, and the dialog closes only when
 * ICommsDAO.SaveConnection returns true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using EncoreUtils;

namespace EncoreClientDashboard.Connections
{
    /// <summary>
    /// Base of the connection editors. The General page holds what every connection has (name,
    /// terminal, mailbag, tariff, auto collect), the Custom page its custom properties; the derived
    /// editors add their own controls and chain SetupForm, SetupFields, ValidateForm and
    /// SaveSettings. Save stores the connection through ICommsDAO.SaveConnection.
    /// </summary>
    public class BaseConnectionForm : EncoreControls.EncoreEditForm
    {
        protected ICommsDAO m_ifCommsDAO = null;
        protected IMailbagDAO m_ifMailbagDAO = null;
        protected IMailSettingsDAO m_ifMailSettingsDAO = null;
        protected ITariff m_ifTariff = null;
        /// <summary>
        /// Must be set before the form loads, because Load reads it. It is replaced by a new object
        /// on copy and on a terminal change, so a reference taken earlier does not see later edits.
        /// </summary>
        protected BaseSettings m_bsConnection = null;
        /// <summary>
        /// In copy mode the name starts blank and is always checked for uniqueness.
        /// </summary>
        protected bool m_bCopy = false;

        /// <summary>
        /// Placeholder at index 0 of the tariff list. It is not a Tariff, so SaveSettings stores it
        /// as the default tariff.
        /// </summary>
        private const string NO_TARIFF = "<No Tariff>";
        /// <summary>
        /// Column indexes of the grid, in the order colProperty, colValue.
        /// </summary>
        private const int CUSTOM_NAME = 0;
        private const int CUSTOM_VALUE = 1;

        /// <summary>
        /// Set while the form fills its lists, so selecting the stored terminal does not replace
        /// the connection with the terminal's defaults.
        /// </summary>
        private bool m_bLoading = false;
        /// <summary>
        /// Lets edit mode keep its own name without finding itself as a duplicate.
        /// </summary>
        private string m_strOriginalName = string.Empty;

        private System.ComponentModel.IContainer components = null;
        protected TabControl tcSettings;
        protected TabPage tpGeneral;
        protected TabPage tpCustom;
        protected Button btnSave;
        protected Button btnCancel;
        private GroupBox gbConnection;
        private Label lblName;
        private TextBox tbName;
        private Label lblTerminal;
        private ComboBox cmbTerminal;
        private Label lblMailbag;
        private ComboBox cmbMailbag;
        private Label lblTariff;
        private ComboBox cmbTariff;
        private CheckBox cbAutoCollect;
        private DataGridView dgvCustom;
        private DataGridViewTextBoxColumn colProperty;
        private DataGridViewTextBoxColumn colValue;

        /// <summary>
        /// The parameterless constructor has already built the controls by the time the DAOs are
        /// stored.
        /// </summary>
        public BaseConnectionForm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff)
            : this()
        {
            m_ifCommsDAO = ifCommsDAO;
            m_ifMailbagDAO = ifMailbagDAO;
            m_ifMailSettingsDAO = ifMailSettingsDAO;
            m_ifTariff = ifTariff;
        }

        /// <summary>
        /// Leaves every DAO null, which is why Load skips setup in design mode.
        /// </summary>
        protected BaseConnectionForm()
        {
            InitializeComponent();
        }

        #region overridable methods

        /// <summary>
        /// The category whose terminals the form offers.
        /// </summary>
        protected virtual TerminalCategoryEnum GetTerminalCategory()
        {
            // Reads the settings object, so it is valid only once m_bsConnection is set.
            return m_bsConnection.Category;
        }

        /// <summary>
        /// Fills the terminal, mailbag and tariff lists and selects the connection's terminal.
        /// </summary>
        protected virtual void SetupForm()
        {
            m_bLoading = true;

            cmbTerminal.Items.Clear();
            foreach (BaseSettings bsTerminal in m_ifCommsDAO.TerminalsListExpanded[GetTerminalCategory()])
            {
                cmbTerminal.Items.Add(bsTerminal);
                // If several terminals share the type, the last one is selected. If none matches,
                // no terminal is selected.
                if (bsTerminal.TerminalType == m_bsConnection.TerminalType)
                {
                    cmbTerminal.SelectedItem = bsTerminal;
                }
            }

            // Index 0 of both lists stands for the default mailbag and no tariff.
            cmbMailbag.Items.Clear();
            cmbMailbag.Items.Add(Properties.Resources.DefaultMailbag);
            cmbMailbag.Items.AddRange(m_ifMailbagDAO.GetMailbagList(0).ToArray());

            cmbTariff.Items.Clear();
            cmbTariff.Items.Add(NO_TARIFF);
            cmbTariff.Items.AddRange(m_ifTariff.GetTariffList(0).ToArray());

            m_bLoading = false;
        }

        /// <summary>
        /// Shows the connection's values. A copy starts without a name, because connection names
        /// are unique.
        /// </summary>
        protected virtual void SetupFields()
        {
            tbName.Text = m_bCopy ? string.Empty : m_bsConnection.ConnectionName;

            // Index 0 is selected first, so a stored mailbag missing from the list falls back to
            // the default entry. Tariffs are handled the same way.
            cmbMailbag.SelectedIndex = 0;
            if (!m_bsConnection.DefaultMailbag)
            {
                foreach (object oItem in cmbMailbag.Items)
                {
                    Mailbag mbItem = oItem as Mailbag;
                    // The placeholder string fails the cast and is skipped. Mailbag ids are
                    // compared as text, while tariff ids are compared directly.
                    if (mbItem != null && mbItem.UniqueID.ToString() == m_bsConnection.Mailbag)
                    {
                        cmbMailbag.SelectedItem = mbItem;
                    }
                }
            }

            cmbTariff.SelectedIndex = 0;
            if (!m_bsConnection.DefaultTariff)
            {
                foreach (object oItem in cmbTariff.Items)
                {
                    Tariff tItem = oItem as Tariff;
                    if (tItem != null && tItem.UniqueID == m_bsConnection.Tariff)
                    {
                        cmbTariff.SelectedItem = tItem;
                    }
                }
            }

            cbAutoCollect.Checked = m_bsConnection.AutoCollect;

            // Clearing the grid keeps a terminal change from appending the new terminal's
            // properties to the old rows.
            dgvCustom.Rows.Clear();
            foreach (string strProperty in m_bsConnection.GetCustomPropertyNameList())
            {
                dgvCustom.Rows.Add(strProperty, m_bsConnection[strProperty]);
            }
        }

        /// <summary>
        /// A name is checked against every connection, ignoring case, unless the form is in edit
        /// mode and the name is the original one. For example, renaming "Office" to "office" skips
        /// the lookup. Only the first bad grid row is reported. That error also switches to the
        /// Custom tab, while a name error does not.
        /// </summary>
        protected virtual bool ValidateForm()
        {
            bool bValid = true;
            string strName = tbName.Text.Trim();

            epErrors.SetError(tbName, string.Empty);
            epErrors.SetError(dgvCustom, string.Empty);

            if (strName == string.Empty)
            {
                epErrors.SetError(tbName, Properties.Resources.NameBlankError);
                bValid = false;
            }
            else if (!(EditMode && HelperUtils.EqualsIgnoreCase(strName, m_strOriginalName)))
            {
                // A new name must not be used by another connection.
                foreach (BaseSettings bsConnection in m_ifCommsDAO.ConnectionsList)
                {
                    if (HelperUtils.EqualsIgnoreCase(bsConnection.ConnectionName, strName))
                    {
                        epErrors.SetError(tbName, Properties.Resources.ConnectionNameInUse);
                        bValid = false;
                        break;
                    }
                }
            }

            foreach (DataGridViewRow dgvr in dgvCustom.Rows)
            {
                // Convert.ToString turns an empty cell into an empty string, so a blank property
                // name is caught before the name rule is checked.
                string strProperty = Convert.ToString(dgvr.Cells[CUSTOM_NAME].Value).Trim();
                // The grid's trailing new row is a placeholder, not a property.
                if (!dgvr.IsNewRow && (strProperty == string.Empty || !m_bsConnection.ValidCustomPropertyName(strProperty)))
                {
                    epErrors.SetError(dgvCustom, Properties.Resources.CustomPropertyNameError);
                    tcSettings.SelectedTab = tpCustom;
                    bValid = false;
                    break;
                }
            }

            return bValid;
        }

        /// <summary>
        /// Writes the controls back into m_bsConnection; nothing is stored until btnSave_Click
        /// passes it to SaveConnection.
        /// </summary>
        protected virtual void SaveSettings()
        {
            m_bsConnection.ConnectionName = tbName.Text.Trim();

            Mailbag mbSelected = cmbMailbag.SelectedItem as Mailbag;
            // Choosing the placeholder entry stores the default mailbag with an empty id.
            m_bsConnection.DefaultMailbag = (mbSelected == null);
            m_bsConnection.Mailbag = (mbSelected == null) ? string.Empty : mbSelected.UniqueID.ToString();

            Tariff tSelected = cmbTariff.SelectedItem as Tariff;
            m_bsConnection.DefaultTariff = (tSelected == null);
            m_bsConnection.Tariff = (tSelected == null) ? string.Empty : tSelected.UniqueID;

            m_bsConnection.AutoCollect = cbAutoCollect.Checked;

            // The grid holds the whole set of custom properties: those taken out of it are removed.
            List<string> lsKept = new List<string>();
            foreach (DataGridViewRow dgvr in dgvCustom.Rows)
            {
                if (!dgvr.IsNewRow)
                {
                    string strProperty = Convert.ToString(dgvr.Cells[CUSTOM_NAME].Value).Trim();
                    m_bsConnection.EditCustomProperty(strProperty, Convert.ToString(dgvr.Cells[CUSTOM_VALUE].Value));
                    lsKept.Add(strProperty);
                }
            }
            foreach (string strProperty in m_bsConnection.GetCustomPropertyNameList())
            {
                // Names are compared with case by List.Contains.
                if (!lsKept.Contains(strProperty))
                {
                    m_bsConnection.DeleteCustomProperty(strProperty);
                }
            }
        }

        /// <summary>
        /// Builds the editor's settings object from a terminal's settings.
        /// </summary>
        protected virtual BaseSettings GetSettings(BaseSettings selectedTerminal)
        {
            // Derived editors return their own settings type here.
            return new BaseSettings(selectedTerminal);
        }

        #endregion

        #region event handlers

        private void BaseConnectionForm_Load(object sender, EventArgs e)
        {
            // In the designer the DAOs are null, so setup is skipped.
            if (!DesignMode)
            {
                // A copy comes as the service lists it, a plain BaseSettings: it becomes the editor's own settings type.
                if (m_bCopy)
                {
                    m_bsConnection = GetSettings(m_bsConnection);
                }
                // Taken after the copy conversion, from the object the form will edit.
                m_strOriginalName = m_bsConnection.ConnectionName;
                SetupForm();
                SetupFields();
                UpdateCaption();
            }
        }

        private void cmbTerminal_SelectedIndexChanged(object sender, EventArgs e)
        {
            BaseSettings bsTerminal = cmbTerminal.SelectedItem as BaseSettings;
            // Ignored while SetupForm selects the stored terminal, and when nothing is selected.
            if (!m_bLoading && bsTerminal != null)
            {
                // Another terminal brings its own defaults; the name typed so far is kept.
                string strName = tbName.Text;
                // The mailbag, tariff, auto collect and custom properties all take the new
                // terminal's defaults.
                m_bsConnection = GetSettings(bsTerminal);
                SetupFields();
                // SetupFields overwrote the name from the new settings (or blanked it for a copy),
                // so the typed name is put back.
                tbName.Text = strName;
            }
        }

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            UpdateCaption();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (ValidateForm())
            {
                SaveSettings();
                // If saving fails the dialog stays open, but m_bsConnection already holds the
                // edited values.
                if (m_ifCommsDAO.SaveConnection(m_bsConnection))
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        #endregion

        private void UpdateCaption()
        {
            // Called on every name change, so the caption follows typing.
            this.Text = string.Format("{0} {1}: {2}", ModeType, Caption, tbName.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three lists are DropDownList, so only listed items can be chosen, and SaveSettings
        /// relies on that when it casts them. Names are limited to 100 characters. No AcceptButton
        /// is set, so Enter does not save.
        /// </summary>
        private void InitializeComponent()
        {
            this.tcSettings = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.gbConnection = new System.Windows.Forms.GroupBox();
            this.lblName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblTerminal = new System.Windows.Forms.Label();
            this.cmbTerminal = new System.Windows.Forms.ComboBox();
            this.lblMailbag = new System.Windows.Forms.Label();
            this.cmbMailbag = new System.Windows.Forms.ComboBox();
            this.lblTariff = new System.Windows.Forms.Label();
            this.cmbTariff = new System.Windows.Forms.ComboBox();
            this.cbAutoCollect = new System.Windows.Forms.CheckBox();
            this.tpCustom = new System.Windows.Forms.TabPage();
            this.dgvCustom = new System.Windows.Forms.DataGridView();
            this.colProperty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tcSettings.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.gbConnection.SuspendLayout();
            this.tpCustom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCustom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // tcSettings
            // 
            this.tcSettings.Controls.Add(this.tpGeneral);
            this.tcSettings.Controls.Add(this.tpCustom);
            this.tcSettings.Location = new System.Drawing.Point(0, 0);
            this.tcSettings.Name = "tcSettings";
            this.tcSettings.SelectedIndex = 0;
            this.tcSettings.Size = new System.Drawing.Size(462, 253);
            this.tcSettings.TabIndex = 0;
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.gbConnection);
            this.tpGeneral.Location = new System.Drawing.Point(4, 22);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(454, 227);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = "General";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // gbConnection
            // 
            this.gbConnection.Controls.Add(this.lblName);
            this.gbConnection.Controls.Add(this.tbName);
            this.gbConnection.Controls.Add(this.lblTerminal);
            this.gbConnection.Controls.Add(this.cmbTerminal);
            this.gbConnection.Controls.Add(this.lblMailbag);
            this.gbConnection.Controls.Add(this.cmbMailbag);
            this.gbConnection.Controls.Add(this.lblTariff);
            this.gbConnection.Controls.Add(this.cmbTariff);
            this.gbConnection.Controls.Add(this.cbAutoCollect);
            this.gbConnection.Location = new System.Drawing.Point(6, 6);
            this.gbConnection.Name = "gbConnection";
            this.gbConnection.Size = new System.Drawing.Size(439, 152);
            this.gbConnection.TabIndex = 0;
            this.gbConnection.TabStop = false;
            this.gbConnection.Text = "Connection";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(13, 22);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(35, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "&Name";
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(140, 19);
            this.tbName.MaxLength = 100;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(280, 20);
            this.tbName.TabIndex = 1;
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
            // 
            // lblTerminal
            // 
            this.lblTerminal.AutoSize = true;
            this.lblTerminal.Location = new System.Drawing.Point(13, 49);
            this.lblTerminal.Name = "lblTerminal";
            this.lblTerminal.Size = new System.Drawing.Size(47, 13);
            this.lblTerminal.TabIndex = 2;
            this.lblTerminal.Text = "&Terminal";
            // 
            // cmbTerminal
            // 
            this.cmbTerminal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTerminal.Location = new System.Drawing.Point(140, 46);
            this.cmbTerminal.Name = "cmbTerminal";
            this.cmbTerminal.Size = new System.Drawing.Size(280, 21);
            this.cmbTerminal.TabIndex = 3;
            this.cmbTerminal.SelectedIndexChanged += new System.EventHandler(this.cmbTerminal_SelectedIndexChanged);
            // 
            // lblMailbag
            // 
            this.lblMailbag.AutoSize = true;
            this.lblMailbag.Location = new System.Drawing.Point(13, 76);
            this.lblMailbag.Name = "lblMailbag";
            this.lblMailbag.Size = new System.Drawing.Size(44, 13);
            this.lblMailbag.TabIndex = 4;
            this.lblMailbag.Text = "&Mailbag";
            // 
            // cmbMailbag
            // 
            this.cmbMailbag.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMailbag.Location = new System.Drawing.Point(140, 73);
            this.cmbMailbag.Name = "cmbMailbag";
            this.cmbMailbag.Size = new System.Drawing.Size(280, 21);
            this.cmbMailbag.TabIndex = 5;
            // 
            // lblTariff
            // 
            this.lblTariff.AutoSize = true;
            this.lblTariff.Location = new System.Drawing.Point(13, 103);
            this.lblTariff.Name = "lblTariff";
            this.lblTariff.Size = new System.Drawing.Size(31, 13);
            this.lblTariff.TabIndex = 6;
            this.lblTariff.Text = "T&ariff";
            // 
            // cmbTariff
            // 
            this.cmbTariff.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTariff.Location = new System.Drawing.Point(140, 100);
            this.cmbTariff.Name = "cmbTariff";
            this.cmbTariff.Size = new System.Drawing.Size(280, 21);
            this.cmbTariff.TabIndex = 7;
            // 
            // cbAutoCollect
            // 
            this.cbAutoCollect.AutoSize = true;
            this.cbAutoCollect.Location = new System.Drawing.Point(140, 127);
            this.cbAutoCollect.Name = "cbAutoCollect";
            this.cbAutoCollect.Size = new System.Drawing.Size(84, 17);
            this.cbAutoCollect.TabIndex = 8;
            this.cbAutoCollect.Text = "Auto &Collect";
            this.cbAutoCollect.UseVisualStyleBackColor = true;
            // 
            // tpCustom
            // 
            this.tpCustom.Controls.Add(this.dgvCustom);
            this.tpCustom.Location = new System.Drawing.Point(4, 22);
            this.tpCustom.Name = "tpCustom";
            this.tpCustom.Padding = new System.Windows.Forms.Padding(3);
            this.tpCustom.Size = new System.Drawing.Size(454, 227);
            this.tpCustom.TabIndex = 1;
            this.tpCustom.Text = "Custom";
            this.tpCustom.UseVisualStyleBackColor = true;
            // 
            // dgvCustom
            // 
            this.dgvCustom.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvCustom.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colProperty,
            this.colValue});
            this.dgvCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvCustom.Location = new System.Drawing.Point(3, 3);
            this.dgvCustom.Name = "dgvCustom";
            this.dgvCustom.Size = new System.Drawing.Size(448, 221);
            this.dgvCustom.TabIndex = 0;
            // 
            // colProperty
            // 
            this.colProperty.HeaderText = "Property";
            this.colProperty.Name = "colProperty";
            this.colProperty.Width = 180;
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.HeaderText = "Value";
            this.colValue.Name = "colValue";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(293, 259);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(374, 259);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // BaseConnectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(461, 294);
            this.Controls.Add(this.tcSettings);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseConnectionForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Connection";
            this.Load += new System.EventHandler(this.BaseConnectionForm_Load);
            this.tcSettings.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.gbConnection.ResumeLayout(false);
            this.gbConnection.PerformLayout();
            this.tpCustom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvCustom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
