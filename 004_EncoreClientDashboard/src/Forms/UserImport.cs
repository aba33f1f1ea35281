/*
 * Bulk-creates user accounts from a CSV file under one chosen policy, then reports the outcome and
 * closes. The import button first validates the policy and file, then ProcessImport reads each row
 * as surname, first name and optional expiry. For each row it builds a unique lowercase username,
 * a primary email, a generated temporary password and an expiry, and saves the user through the
 * DAO. Created users go to a results CSV and failures to a text log next to the input file. The
 * m_importing flag is set for the whole import; while it is set, further import clicks are ignored
 * and user-initiated closing is cancelled, because the loop pumps window messages.
 */
using CsvHelper;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EncoreClientDashboard.Forms
{
    public class UserImport : EncoreControls.EncoreEditForm
    {
        IUserDataDAO m_ifUserDataDAO = null;
        IMailSettingsDAO m_ifMailSettingsDAO = null;
        /// <summary>
        /// True only while ProcessImport runs; read by btnImport_Click and OnFormClosing.
        /// </summary>
        private bool m_importing = false;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox cbPolicies;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.OpenFileDialog ofgImport;
        private System.Windows.Forms.TextBox txtImportFile;
        private System.Windows.Forms.Button btnFilePicker;
        private System.Windows.Forms.Label label2;
        public UserImport(IUserDataDAO ifUserDataDAO, IMailSettingsDAO ifMailSettingsDAO)
        {
            InitializeComponent();
            // The DAOs are only stored at run time, so the designer can build the form without
            // them.
            if (!DesignMode)
            {
                SetEditMode();
                m_ifUserDataDAO = ifUserDataDAO;
                m_ifMailSettingsDAO = ifMailSettingsDAO;
            }
        }
        /// <summary>
        /// Tries the lowercase first-name-plus-surname, then that name with 1 to 99 appended, and
        /// takes the first one not found in the user list. For example, first name "Ann" and
        /// surname "Lee" give "annlee", then "annlee1" if that is taken. After 100 taken candidates
        /// it returns false with an empty name.
        /// </summary>
        private Tuple<bool, string> GenerateUserName(string surName, string firstName)
        {
            bool success = false;
            string result = string.Empty;
            string wantedName = (firstName + surName).ToLowerInvariant();
            int n = 0;
            // The user list is read once per call, so every candidate in this call is checked
            // against the same snapshot.
            UserDataList users = m_ifUserDataDAO.UserList;
            do
            {
                string name = wantedName;
                if (n > 0)
                {
                    name += string.Format("{0}", n);
                }
                if (users.FindByUsername(name) == null)
                {
                    success = true;
                    result = name;
                }
                else
                {
                    n++;
                }
            } while (!success && n < 100);
            return new Tuple<bool, string>(success, result);
        }
        /// <summary>
        /// Accepts either an exact yyyy-MM-dd date or a whole number of days counted from today's
        /// date. For example, "30" gives today plus 30 days. Anything else returns false with
        /// DateTime.MinValue, and the caller then leaves the expiry unset.
        /// </summary>
        private Tuple<bool, DateTime> GetExpiry(string expiry)
        {
            bool done = false;
            DateTime expires = DateTime.MinValue;
            try
            {
                expires = DateTime.ParseExact(expiry, "yyyy-MM-dd", null);
                done = true;
            }
            catch
            {
                int days;
                if (int.TryParse(expiry, out days))
                {
                    done = true;
                    expires = DateTime.Now.Date.AddDays(days);
                }
            }
            return new Tuple<bool, DateTime>(done, expires);
        }
        /// <summary>
        /// Both fields are checked on every call, so the user sees every error at once rather than
        /// only the first.
        /// </summary>
        private bool ValidateUserImport()
        {
            bool OK = false;
            bool valid = false;
            // Earlier error marks are cleared first so that fixed fields no longer show an error.
            epErrors.SetError(cbPolicies, string.Empty);
            epErrors.SetError(txtImportFile, string.Empty);
            if (cbPolicies.SelectedIndex < 0)
            {
                epErrors.SetError(cbPolicies, Properties.Resources.PolicyNotSelected);
            }
            else
            {
                OK = true;
            }
            if (string.IsNullOrEmpty(txtImportFile.Text))
            {
                epErrors.SetError(txtImportFile, Properties.Resources.FileNotSpecified);
            }
            else if (!File.Exists(txtImportFile.Text) || !string.Equals(Path.GetExtension(txtImportFile.Text), ".csv", StringComparison.OrdinalIgnoreCase))
            {
                epErrors.SetError(txtImportFile, Properties.Resources.InvalidFile);
            }
            else
            {
                valid = true;
            }
            return valid && OK;
        }
        /// <summary>
        /// Both log names are built from the current time to the minute and placed in the input
        /// file's folder; the error log shares the results name with a .txt extension.
        /// </summary>
        private void ProcessImport(string filename)
        {
            List<string> results = new List<string>();
            List<string> errors = new List<string>();
            string result_log_name = string.Format("{0}\\results-{1:yyyyMMddHHmm}.csv", Path.GetDirectoryName(filename), DateTime.Now);
            string error_log_name = Path.ChangeExtension(result_log_name, "txt");
            Policy policy = cbPolicies.SelectedItem as Policy;
            m_importing = true;
            try
            {

                if (File.Exists(filename))
                {
                    m_ifUserDataDAO.GetEmailList();
                    // Each primary email below is the username, a dot, then this account address.
                    string extension = m_ifMailSettingsDAO.GetAccountDetails().EmailAddress;
                    using (var sr = new StreamReader(filename))
                    {
                        using (var csv = new CsvReader(sr, System.Globalization.CultureInfo.InvariantCulture, false))
                        {
                            // Fields are read by position 0, 1 and 2, and no header row is
                            // skipped. A missing field leaves its variable null, which the string
                            // concatenations below treat as empty.
                            while (csv.Read())
                            {
                                string surName;
                                csv.TryGetField<string>(0, out surName);
                                string firstName;
                                csv.TryGetField<string>(1, out firstName);
                                string expiry;
                                csv.TryGetField<string>(2, out expiry);
                                Tuple<bool, string> user = GenerateUserName(surName, firstName);
                                if (user.Item1)
                                {
                                    // DoEvents keeps the window responsive during long imports,
                                    // which is why m_importing must already be set.
                                    System.Windows.Forms.Application.DoEvents();
                                    // A failure here is logged and the loop moves on to the next
                                    // row. A failure outside this block ends the import early in
                                    // the outer catch.
                                    try
                                    {
                                        UserData userData = new UserData();
                                        userData.UserName = user.Item2;
                                        userData.DisplayName = firstName + " " + surName;
                                        userData.PrimaryEmail = user.Item2 + "." + extension;
                                        userData.Emails.Add(userData.PrimaryEmail);
                                        // Each user gets a six-character generated password marked
                                        // temporary. The password is shown only in the results
                                        // file or message.
                                        userData.Password = HelperUtils.GeneratePassword(6);
                                        userData.Temporary = true;
                                        userData.IDPolicy = policy.IDPolicy;
                                        if (!string.IsNullOrEmpty(expiry))
                                        {
                                            Tuple<bool, DateTime> expires = GetExpiry(expiry);
                                            if (expires.Item1)
                                            {
                                                userData.ExpiryDate = expires.Item2;
                                            }
                                        }
                                        System.Windows.Forms.Application.DoEvents();
                                        m_ifUserDataDAO.SaveUser(userData);
                                        results.Add(string.Format("{0},{1},{2},{3},{4},{5:yyyy-MM-dd}", surName, firstName, userData.UserName, userData.PrimaryEmail, userData.Password, userData.ExpiryDate));
                                    }
                                    catch (Exception ex)
                                    {
                                        errors.Add("Error Processing: " + ex.Message);
                                    }
                                }
                                else
                                {
                                    errors.Add("Failed to generate username");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception u)
            {
                errors.Add("Error: " + u.Message);
            }
            m_importing = false;
            // The summary is always shown and the form always closed, even when nothing was
            // imported.
            string message = string.Format("{0} user(s) were created{1}{2}", results.Count, Environment.NewLine, Environment.NewLine);
            if (results.Count > 0)
            {
                message += "User details are in " + result_log_name + Environment.NewLine + Environment.NewLine;
                try
                {
                    File.WriteAllLines(result_log_name, results);
                }
                catch (Exception ex)
                {
                    // If a log cannot be written, its lines are put in the message instead so they
                    // are not lost.
                    message += "Error: " + ex.Message + Environment.NewLine + string.Join(Environment.NewLine, results) + Environment.NewLine + Environment.NewLine;
                }
            }
            if (errors.Count > 0)
            {
                message += "There were some errors, refer to " + error_log_name + Environment.NewLine + Environment.NewLine;
                try
                {
                    File.WriteAllLines(error_log_name, errors);
                }
                catch (Exception ex)
                {
                    message += "Error: " + ex.Message + Environment.NewLine + string.Join(Environment.NewLine, errors) + Environment.NewLine + Environment.NewLine;
                }
            }
            HelperUtils.InfoDialog(message);
            this.Close();
        }
        private void UserImport_Load(object sender, EventArgs e)
        {
            cbPolicies.Items.Clear();
            PolicyList policies = m_ifUserDataDAO.PolicyList;
            cbPolicies.Items.AddRange(policies.ToArray());
        }
        private void btnFilePicker_Click(object sender, EventArgs e)
        {
            if (ofgImport.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtImportFile.Text = ofgImport.FileName;
            }
        }
        private void btnImport_Click(object sender, EventArgs e)
        {
            // The flag blocks re-entry from clicks processed by DoEvents during an import.
            if (!m_importing && ValidateUserImport())
            {
                ProcessImport(txtImportFile.Text);
            }
        }
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only user-initiated closes are blocked; other close reasons still pass through
            // during an import.
            if (m_importing && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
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
        /// The file dialog only lists .csv files, which matches the extension check in
        /// ValidateUserImport.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbPolicies = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnImport = new System.Windows.Forms.Button();
            this.ofgImport = new System.Windows.Forms.OpenFileDialog();
            this.txtImportFile = new System.Windows.Forms.TextBox();
            this.btnFilePicker = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // cbPolicies
            // 
            this.cbPolicies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPolicies.FormattingEnabled = true;
            this.cbPolicies.Location = new System.Drawing.Point(73, 12);
            this.cbPolicies.Name = "cbPolicies";
            this.cbPolicies.Size = new System.Drawing.Size(261, 21);
            this.cbPolicies.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Policy";
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(259, 68);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(75, 23);
            this.btnImport.TabIndex = 2;
            this.btnImport.Text = "Import";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // ofgImport
            // 
            this.ofgImport.Filter = "CSV files|*.csv";
            // 
            // txtImportFile
            // 
            this.txtImportFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.txtImportFile.Location = new System.Drawing.Point(73, 39);
            this.txtImportFile.Name = "txtImportFile";
            this.txtImportFile.Size = new System.Drawing.Size(227, 20);
            this.txtImportFile.TabIndex = 3;
            // 
            // btnFilePicker
            // 
            this.btnFilePicker.Location = new System.Drawing.Point(306, 36);
            this.btnFilePicker.Name = "btnFilePicker";
            this.btnFilePicker.Size = new System.Drawing.Size(28, 23);
            this.btnFilePicker.TabIndex = 4;
            this.btnFilePicker.Text = "...";
            this.btnFilePicker.UseVisualStyleBackColor = true;
            this.btnFilePicker.Click += new System.EventHandler(this.btnFilePicker_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Import File";
            // 
            // UserImport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(356, 106);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnFilePicker);
            this.Controls.Add(this.txtImportFile);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbPolicies);
            this.Name = "UserImport";
            this.Text = "Import Personal Accounts";
            this.Load += new System.EventHandler(this.UserImport_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
