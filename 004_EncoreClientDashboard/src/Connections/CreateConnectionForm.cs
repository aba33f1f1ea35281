/*
 * Shows a modal picker for a connection type and a terminal, then opens the edit form that matches
 * the chosen category, passing it the chosen terminal. On load, the terminal list is fetched once
 * from the comms DAO and cached per category, keeping only categories that have at least one
 * terminal. The category list box then drives the terminal list box through its selection-changed
 * handler. Callers go through the static CreateConnection or CreateConnectionConfirm methods,
 * since the constructor is private.
 */
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace EncoreClientDashboard.Connections
{
    public class CreateConnectionForm : EncoreControls.EncoreEditForm
    {
        /// <summary>
        /// The three DAOs are only stored here and handed on unchanged to whichever edit form
        /// CreateConnection opens.
        /// </summary>
        protected ICommsDAO m_ifCommsDAO = null;
        protected IMailbagDAO m_ifMailbagDAO = null;
        protected IMailSettingsDAO m_ifMailSettingsDAO = null;
        /// <summary>
        /// Replaced on Load by the DAO's expanded terminal list; the empty instance only covers the
        /// time before Load runs.
        /// </summary>
        BaseSettingsList m_bsTerminals = new BaseSettingsList();
        /// <summary>
        /// Holds one terminal list per category shown in lbCategories; the selection handler reads
        /// it, so it must be filled before any category is selected.
        /// </summary>
        Dictionary<TerminalCategoryEnum, BaseSettingsList> m_dCategoryTerminal = new Dictionary<TerminalCategoryEnum, BaseSettingsList>();
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.ListBox lbCategories;
        private System.Windows.Forms.Label lblSelectConnectionType;
        private System.Windows.Forms.ListBox lbTerminals;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Private so the form is only built inside CreateConnection, which owns and disposes it.
        /// </summary>
        private CreateConnectionForm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO)
        {
            InitializeComponent();
            m_ifCommsDAO = ifCommsDAO;
            m_ifMailbagDAO = ifMailbagDAO;
            m_ifMailSettingsDAO = ifMailSettingsDAO;
        }
        /// <summary>
        /// Asks the user first and only starts the wizard on a yes answer; it takes the same
        /// arguments as CreateConnection.
        /// </summary>
        public static void CreateConnectionConfirm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff)
        {
            if (EncoreUtils.HelperUtils.ConfirmationDialog("Would you like to create a new connection?", "No Connections"))
            {
                CreateConnection(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff);
            }
        }
        /// <summary>
        /// Runs as a two-step wizard: this form picks category and terminal, then one edit form is
        /// shown modally and disposed. A cancelled picker, or a category with no case below, opens
        /// nothing.
        /// </summary>
        public static void CreateConnection(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff)
        {
            using (var ccf = new CreateConnectionForm(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO))
            {
                if (ccf.ShowDialog() == DialogResult.OK)
                {
                    switch (ccf.TerminalCategory)
                    {
                        case TerminalCategoryEnum.SerialGeneric:
                        case TerminalCategoryEnum.SerialInmarsatB:
                        case TerminalCategoryEnum.SerialInmarsatM:
                        case TerminalCategoryEnum.SerialInmarsatMiniM:
                        case TerminalCategoryEnum.SerialInmarsatFleet:
                        case TerminalCategoryEnum.SerialMobileGSM:
                        case TerminalCategoryEnum.SerialIridium:
                        case TerminalCategoryEnum.SerialISDNHDLC:
                        // All serial categories and the CAPI category share one edit form, which
                        // also receives the category so it can tell them apart.
                        case TerminalCategoryEnum.ISDNCAPI:
                            using (var srl = new SerialConnectionEditForm(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff, ccf.TerminalCategory, ccf.SelectedTerminal))
                            {
                                srl.ShowDialog();
                            }
                            break;
                        case TerminalCategoryEnum.VSat:
                            using (var vsat = new VSATConnectionEditForm(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff, ccf.SelectedTerminal))
                            {
                                vsat.ShowDialog();
                            }
                            break;
                        case TerminalCategoryEnum.Internet:
                            using (var ipc = new IPConnectionEditForm(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff, ccf.SelectedTerminal))
                            {
                                ipc.ShowDialog();
                            }
                            break;
                        case TerminalCategoryEnum.FleetBroadband:
                            using (var fbb = new FBBConnectionEditForm(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff, ccf.SelectedTerminal))
                            {
                                fbb.ShowDialog();
                            }
                            break;
                        case TerminalCategoryEnum.DialUpNetworking:
                            using (var dun = new DUNConnectionEditForm(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff, ccf.SelectedTerminal))
                            {
                                dun.ShowDialog();
                            }
                            break;
                        case TerminalCategoryEnum.IridiumCertus:
                            // Iridium Certus terminals are matched by exact type name; any other name opens
                            // no form.
                            switch (ccf.SelectedTerminal.TerminalType)
                            {
                                // Two of the listed type names share the same form.
                                case "Sailor 4300":
                                    using (var sailor = new Sailor4300ConnectionForm(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff, ccf.SelectedTerminal))
                                    {
                                        sailor.ShowDialog();
                                    }
                                    break;
                                case "Thales Vessel Link 700":
                                case "Thales Vessel Link 200":
                                    using (var vessel = new ThalesLink(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff, ccf.SelectedTerminal))
                                    {
                                        vessel.ShowDialog();
                                    }
                                    break;
                            }
                            break;
                    }
                }
            }
        }
        #region Properties
        /// <summary>
        /// Falls back to Internet when no category is selected, so CreateConnection always has a
        /// category to switch on.
        /// </summary>
        TerminalCategoryEnum TerminalCategory
        {
            get
            {
                TerminalCategoryEnum result = TerminalCategoryEnum.Internet;
                TerminalCategoryHelper tch = lbCategories.SelectedItem as TerminalCategoryHelper;
                if (tch != null)
                {
                    result = tch.Category;
                }
                return result;
            }
        }
        /// <summary>
        /// Null when no terminal is selected; the edit forms receive it as it is.
        /// </summary>
        BaseSettings SelectedTerminal
        {
            get
            {
                return lbTerminals.SelectedItem as BaseSettings;
            }
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Categories are taken in the order BaseSettings.TerminalCategories gives them. Empty
        /// categories are skipped, so every cached list has at least one entry.
        /// </summary>
        private void CreateConnectionForm_Load(object sender, EventArgs e)
        {
            m_bsTerminals = m_ifCommsDAO.TerminalsListExpanded;
            foreach (TerminalCategoryHelper tch in BaseSettings.TerminalCategories)
            {
                if (m_bsTerminals[tch.Category].Count > 0)
                {
                    lbCategories.Items.Add(tch);
                    m_dCategoryTerminal[tch.Category] = m_bsTerminals[tch.Category];
                }
            }
            // Selecting the first category raises SelectedIndexChanged, which fills lbTerminals.
            // This must come after the dictionary is filled.
            lbCategories.SelectedIndex = 0;
        }
        private void lbCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            TerminalCategoryHelper tch = lbCategories.SelectedItem as TerminalCategoryHelper;
            if (tch != null)
            {
                lbTerminals.Items.Clear();
                // Index 0 is valid on the next line because only non-empty lists were cached on
                // Load.
                lbTerminals.Items.AddRange(m_dCategoryTerminal[tch.Category].ToArray());
                lbTerminals.SelectedIndex = 0;
            }
        }
        #endregion Event Handlers
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// btnNext and btnCancel close the dialog through their DialogResult values. CancelButton
        /// also maps Esc to Cancel. epErrors comes from the base form.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.lbCategories = new System.Windows.Forms.ListBox();
            this.lblSelectConnectionType = new System.Windows.Forms.Label();
            this.lbTerminals = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(369, 243);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnNext.Location = new System.Drawing.Point(288, 243);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 4;
            this.btnNext.Text = "&Next";
            this.btnNext.UseVisualStyleBackColor = true;
            // 
            // lbCategories
            // 
            this.lbCategories.FormattingEnabled = true;
            this.lbCategories.Location = new System.Drawing.Point(15, 25);
            this.lbCategories.Name = "lbCategories";
            this.lbCategories.Size = new System.Drawing.Size(205, 212);
            this.lbCategories.TabIndex = 2;
            this.lbCategories.SelectedIndexChanged += new System.EventHandler(this.lbCategories_SelectedIndexChanged);
            // 
            // lblSelectConnectionType
            // 
            this.lblSelectConnectionType.AutoSize = true;
            this.lblSelectConnectionType.Location = new System.Drawing.Point(236, 9);
            this.lblSelectConnectionType.Name = "lblSelectConnectionType";
            this.lblSelectConnectionType.Size = new System.Drawing.Size(121, 13);
            this.lblSelectConnectionType.TabIndex = 1;
            this.lblSelectConnectionType.Text = "Please select a terminal:";
            // 
            // lbTerminals
            // 
            this.lbTerminals.FormattingEnabled = true;
            this.lbTerminals.Location = new System.Drawing.Point(239, 25);
            this.lbTerminals.Name = "lbTerminals";
            this.lbTerminals.Size = new System.Drawing.Size(205, 212);
            this.lbTerminals.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(161, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Please select a connection type:";
            // 
            // CreateConnectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(456, 278);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbTerminals);
            this.Controls.Add(this.lblSelectConnectionType);
            this.Controls.Add(this.lbCategories);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Name = "CreateConnectionForm";
            this.Text = "Connection Type";
            this.Load += new System.EventHandler(this.CreateConnectionForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
