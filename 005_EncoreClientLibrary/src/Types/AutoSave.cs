/*
 * Describes one automatic-save rule: sender, recipient and subject values with a subject matching
 * mode, a folder, how an existing file is handled, whether to deliver to the mailbox, and an
 * optional command with arguments and user credentials, plus unzip and network flags. AutoSave
 * offers the same four kinds of construction as the attachment rule. The default constructor gives
 * each new rule a fresh GUID in UniqueID, which the row and value constructors then replace.
 * AutoSaveList stores rules in the shared list base, and EncoreAutoSaveEventArgs carries a rule
 * with an event type.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Classes;
using System.Net.Mail;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// A typed list over EncoreListT; the array constructor passes the array to the base unchanged.
    /// </summary>
    public class AutoSaveList : EncoreListT<AutoSave>
    {
        public AutoSaveList(AutoSave[] autoSaveArray) : base(autoSaveArray) { }

        public AutoSaveList() { }  // must be implemented for Binary serialisation!!

        protected override AutoSave FindByID(AutoSave findObject)
        {
            throw new System.NotImplementedException();
        }
    }

    [DataContract]
    public class AutoSave
    {        
        [DataMember]
        public int IDAutoSave { get; set; }

        /// <summary>
        /// A rule built only with the default constructor gets new GUID text here. Rows, explicit
        /// values and copies keep the identifier they were given.
        /// </summary>
        [DataMember]
        public string UniqueID { get; set; }

        [DataMember]
        public string Folder { get; set; }
        
        [DataMember]
        public string FromAddr { get; set; }

        [DataMember]
        public string Recipient { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public SubjectMatching SubjectMatchType { get; set; }

        [DataMember]
        public bool DeliverToMailbox { get; set; }
                
        [DataMember]
        public ExistingFileHandling ExistingFileHandling { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

        #region Post save/attach stuff

        [DataMember]
        public bool RunCommand { get; set; }

        [DataMember]
        public string Command { get; set; }

        [DataMember]
        public string Arguments { get; set; }

        [DataMember]
        public bool RunAsThisUser { get; set; }

        [DataMember]
        public string User { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public bool UnZip { get; set; }

        [DataMember]
        public bool UseNetwork { get; set; }

        #endregion
        

        #region construction


        /// <summary>
        /// The columns up to Enabled are required: a DBNull in an int, enum or bool column among
        /// them makes Convert throw InvalidCastException. The post-save columns are optional and
        /// keep the defaults from this() when they are DBNull.
        /// </summary>
        public AutoSave(DataRow drData)  // default cons must be called 1st, for serialization
            : this()
        {
            IDAutoSave = Convert.ToInt32(drData["IDAutoSave"]);
            UniqueID = Convert.ToString(drData["UniqueID"]);
            Folder = Convert.ToString(drData["Folder"]);
            FromAddr = Convert.ToString(drData["FromAddr"]);
            Recipient = Convert.ToString(drData["Recipient"]);
            Subject = Convert.ToString(drData["Subject"]);
            // The integer is cast to the enum without a range check, so a value with no named
            // member, such as 99, is kept as it is.
            SubjectMatchType = (SubjectMatching)Convert.ToInt32(drData["SubjectMatchType"]);
            DeliverToMailbox = Convert.ToBoolean(drData["DeliverToMailbox"]);            
            ExistingFileHandling =
                 (ExistingFileHandling)Convert.ToInt32(drData["ExistingFileHandling"]);
            Enabled = Convert.ToBoolean(drData["Enabled"]);
            if (drData["RunCommand"] != DBNull.Value)
            {
                this.RunCommand = Convert.ToBoolean(drData["RunCommand"]);
            }
            // Convert.ToString would already turn DBNull into an empty string, so for the string
            // columns this check gives the same result as the default. For the bool columns, the
            // check is what stops Convert.ToBoolean from throwing.
            if (drData["Command"] != DBNull.Value)
            {
                this.Command = Convert.ToString(drData["Command"]);
            }
            if (drData["Arguments"] != DBNull.Value)
            {
                this.Arguments = Convert.ToString(drData["Arguments"]);
            }
            if (drData["RunAsThisUser"] != DBNull.Value)
            {
                this.RunAsThisUser = Convert.ToBoolean(drData["RunAsThisUser"]);
            }
            if (drData["User"] != DBNull.Value)
            {
                this.User = Convert.ToString(drData["User"]);
            }
            if (drData["Password"] != DBNull.Value)
            {
                this.Password = Convert.ToString(drData["Password"]);
            }
            if (drData["UseNetwork"] != DBNull.Value)
            {
                this.UseNetwork = Convert.ToBoolean(drData["UseNetwork"]);
            }
            if(drData["UnZip"] != DBNull.Value)
            {
                this.UnZip = Convert.ToBoolean(drData["UnZip"]);
            }
        }

        /// <summary>
        /// Chains to the default constructor, which generates a GUID, and then replaces it with
        /// uniqueID, so the generated value is discarded. Passing null for uniqueID leaves UniqueID
        /// null.
        /// </summary>
        public AutoSave(int idAutoSave,
                        string uniqueID,
                        string folder,
                        string fromAddr,
                        string recipient,
                        string subject,
                        SubjectMatching subjectMatchType,
                        bool deliverToMailbox,
                        ExistingFileHandling existingFileHandling,
                        bool enabled,
                        bool runCommand,
                        string command,
                        string arguments,
                        bool runAsThisUser,
                        string user,
                        string password,
                        bool useNetwork,
                        bool unZip)
            : this()
        {                         
            IDAutoSave = idAutoSave;
            UniqueID = uniqueID;
            Folder = folder;
            FromAddr = fromAddr;
            Recipient = recipient;
            Subject = subject;
            SubjectMatchType = subjectMatchType;
            DeliverToMailbox = deliverToMailbox;
            ExistingFileHandling = existingFileHandling;
            Enabled = enabled;
            RunCommand = runCommand;
            Command = command;
            Arguments = arguments;
            RunAsThisUser = runAsThisUser;
            User = user;
            Password = password;
            UseNetwork = useNetwork;
            this.UnZip = unZip;
        }

        public AutoSave()  // must be implemented for Binary serialisation!!
        {
            IDAutoSave = 0;
            // A new GUID string is made for each instance, so two rules created this way never
            // share an identifier.
            UniqueID = Guid.NewGuid().ToString();
            Folder = String.Empty;
            FromAddr = String.Empty;
            Recipient = String.Empty;
            Subject = String.Empty;
            DeliverToMailbox = false;
            // Together these defaults give Contains matching, overwriting of existing files, a
            // disabled rule, no command and empty credentials.
            SubjectMatchType = SubjectMatching.Contains;
            ExistingFileHandling = ExistingFileHandling.Overwrite;
            Enabled = false;
            RunCommand = false;
            Command = string.Empty;
            Arguments = string.Empty;
            RunAsThisUser = false;
            User = string.Empty;
            Password = string.Empty;
            UseNetwork = false;
            UnZip = false;
        }

        /// <summary>
        /// Copy construction
        /// </summary>
        /// <param name="autoSave"></param>
        public AutoSave(AutoSave autoSave)
        {            
            // Copy construction does not run the default constructor, so no GUID is generated and
            // the copy keeps the source's identifiers. All eighteen properties are assigned, and a
            // null source throws NullReferenceException here.
            this.IDAutoSave = autoSave.IDAutoSave;
            this.UniqueID = autoSave.UniqueID;
            this.Folder = autoSave.Folder;
            this.FromAddr = autoSave.FromAddr;
            this.Recipient = autoSave.Recipient;
            this.Subject = autoSave.Subject;
            this.SubjectMatchType = autoSave.SubjectMatchType;
            this.DeliverToMailbox = autoSave.DeliverToMailbox;
            this.ExistingFileHandling = autoSave.ExistingFileHandling;
            this.Enabled = autoSave.Enabled;
            this.RunCommand = autoSave.RunCommand;
            this.Command = autoSave.Command;
            this.Arguments = autoSave.Arguments;
            this.RunAsThisUser = autoSave.RunAsThisUser;
            this.User = autoSave.User;
            this.Password = autoSave.Password;
            this.UseNetwork = autoSave.UseNetwork;
            this.UnZip = autoSave.UnZip;
        }

        #endregion
    }

    /// <summary>
    /// Pairs an event type with one AutoSave for change notifications.
    /// </summary>
    public class EncoreAutoSaveEventArgs : EncoreEventArgsT<AutoSave>
    {
        public EncoreAutoSaveEventArgs(EventTypeEnum eventType, AutoSave autoSave) : base(eventType, autoSave) { }
    }
}
