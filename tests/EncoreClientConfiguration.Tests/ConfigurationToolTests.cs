/*
 * Tests that drive the configuration tool's Main form and its entry point against the mail
 * service's settings and user DAOs. The DAOs live in a temporary base folder and are exposed by
 * two WCF hosts. IClassFixture shares one MailServiceFixture across both tests, so users and
 * settings saved by one test remain for the other. The tests read the form's private controls by
 * name through reflection, so renaming a control breaks them with MissingFieldException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using EncoreClientConfiguration.Forms;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.WCFService;
using EncoreUtils;
using Xunit;

namespace EncoreClientConfiguration.Tests
{
    /// <summary>
    /// The mail service's settings and user stores in a base folder of their own, served by its
    /// WCF hosts on the ports of this test's App.config.
    /// </summary>
    public class MailServiceFixture : IDisposable
    {
        public readonly string BaseDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly List<ServiceHost> m_Hosts = new List<ServiceHost>();

        public MailServiceFixture()
        {
            // The base folder is set first, ahead of every path taken from HelperUtils below and
            // in the tests.
            HelperUtils.SetSystemBaseDir(BaseDir);
            string strMailData = Path.Combine(HelperUtils.HostDataPath, "EncoreClientMail");
            Directory.CreateDirectory(strMailData);
            Directory.CreateDirectory(HelperUtils.ClientConfigurationPickUp);
            // This call passes the data folder and default settings. The argument-free GetInstance
            // calls in the tests expect to get this same instance back.
            MailSettingsDAO mailSettings = MailSettingsDAO.GetInstance(strMailData, EncoreClientSettings.GetDefaultEncoreClientMailSettings(), EncoreClientSettings.GetUpdateSettings());
            ClientUserDataDAO.GetInstance(strMailData, mailSettings);

            // ServiceHost(Type) takes its endpoints from the test's App.config, so the ports come
            // from there.
            foreach (Type serviceType in new[] { typeof(EncoreConfigUserDataWCF), typeof(EncoreConfigMailSettingsWCF) })
            {
                ServiceHost host = new ServiceHost(serviceType);
                host.Open();
                m_Hosts.Add(host);
            }
        }

        public void Dispose()
        {
            // Abort tears the hosts down without waiting for calls in progress, and before the
            // folder they serve is deleted.
            m_Hosts.ForEach(host => host.Abort());
            Directory.Delete(BaseDir, true);
        }
    }

    public class ConfigurationToolTests : IClassFixture<MailServiceFixture>
    {
        private readonly MailServiceFixture m_Service;

        public ConfigurationToolTests(MailServiceFixture service)
        {
            m_Service = service;
        }

        private static T Field<T>(object instance, string strName)
        {
            // The loop walks the base types because GetField with NonPublic does not return
            // private fields declared on a base class.
            for (Type type = instance.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null)
                {
                    return (T)field.GetValue(instance);
                }
            }
            throw new MissingFieldException(strName);
        }

        /// <summary>
        /// A settings file in silent mode saves as soon as the form shows: with a licence key that
        /// does not fit the account ID nothing reaches the service, and an empty account ID is
        /// marked too. The users list offers the default users as new ones.
        /// </summary>
        [Fact]
        public void SaveRefusesAnInvalidLicenceKeyAndAnEmptyAccountID()
        {
            string strSettingsFile = Path.Combine(m_Service.BaseDir, "Vessel.xml");
            File.WriteAllText(strSettingsFile, "<Settings><ClientDetailsAccountID>VESSEL0001</ClientDetailsAccountID><ClientDetailsAccountName>Example Vessel</ClientDetailsAccountName>" +
                "<ClientDetailsPassword>secret12</ClientDetailsPassword><ClientDetailsEmailAddress>vessel@ship.example</ClientDetailsEmailAddress>" +
                "<ClientDetailsLicenseKey>1234567890</ClientDetailsLicenseKey><SilentMode>true</SilentMode></Settings>");

            Main form = new Main(new List<string> { strSettingsFile });
            form.Show();
            // DoEvents lets the form's show-time handling run; in silent mode that handling is the
            // save.
            Application.DoEvents();

            ErrorProvider epErrors = Field<ErrorProvider>(form, "epErrors");
            // The key 1234567890 does not fit account ID VESSEL0001, so the licence box carries
            // the error.
            Assert.Equal(HelperStrings.InvalidLicenceKey, epErrors.GetError(Field<TextBox>(form, "tbLicenceKey")));
            // The account ID is not empty yet, so it has no error at this point.
            Assert.Equal(string.Empty, epErrors.GetError(Field<TextBox>(form, "tbAccountID")));
            // IDUserData 0 marks users the service has not stored yet, so these three are offered
            // as new.
            Assert.Equal(new[] { "master", "crew", "postmaster" }, Field<ListView>(form, "encoreListView1").Items.Cast<ListViewItem>()
                .Select(item => (UserData)item.Tag).Where(user => user.IDUserData == 0).Select(user => user.UserName));

            Field<TextBox>(form, "tbAccountID").Text = string.Empty;
            Field<Button>(form, "btnSave").PerformClick();

            Assert.Equal(HelperStrings.ClientAccountIDLength, epErrors.GetError(Field<TextBox>(form, "tbAccountID")));
            // The account ID still being empty shows that no save reached the service, in either
            // attempt.
            Assert.Equal(string.Empty, MailSettingsDAO.GetInstance().GetAccountDetails().AccountID);
            // No file in the pickup folder means nothing was handed on for configuration.
            Assert.Empty(Directory.GetFiles(HelperUtils.ClientConfigurationPickUp));
            form.Dispose();
        }

        /// <summary>
        /// "Restore file", as the dashboard starts the tool: the backup's users replace the
        /// service's, the exit code is 1 once the progress form is closed, and the restore log
        /// reaches Logs/Restores.
        /// </summary>
        [Fact]
        public void RestoreStartBringsBackTheBackupsUsers()
        {
            ClientUserDataDAO userData = ClientUserDataDAO.GetInstance();
            userData.SaveUser(new UserData { UserName = "cook", DisplayName = "Cook", Password = "galley12" });
            string strBackup = Path.Combine(m_Service.BaseDir, "Backup.bck");
            File.WriteAllText(strBackup, "<Job><PutClientConfig><UserData><Username>bosun</Username><DisplayName>Bosun</DisplayName>" +
                "<Password>rigging12</Password><Email>bosun.vessel@ship.example</Email><PrimaryEmail>bosun.vessel@ship.example</PrimaryEmail></UserData></PutClientConfig></Job>");
            // The progress form blocks the entry point until it closes. Closing it on Idle lets
            // Invoke return. The handler is removed afterward so it cannot touch other forms.
            EventHandler closeProgress = (sender, e) => Application.OpenForms.OfType<RestoreProgressForm>().ToList().ForEach(progress => progress.Close());
            Application.Idle += closeProgress;

            // The argument array is wrapped in an object[] because Main takes one string[]
            // parameter. The exit code comes back boxed.
            object exitCode = typeof(Main).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "Restore", strBackup } });

            Application.Idle -= closeProgress;
            Assert.Equal(1, exitCode);
            // "cook" is saved before the restore, so only "bosun" among non-system users shows the
            // backup replaced the users rather than adding to them.
            Assert.Equal(new[] { "bosun" }, userData.GetUserList().Where(user => !user.SystemUser).Select(user => user.UserName));
            string strLogs = Path.Combine(m_Service.BaseDir, "Logs", "Restores");
            // The test polls for up to 5 seconds for a RestoreLog file that has content, so it
            // passes once the log is written.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => Directory.GetFiles(strLogs, "RestoreLog-*.txt").Any(strLog => new FileInfo(strLog).Length > 0), 5000));
        }
    }
}
