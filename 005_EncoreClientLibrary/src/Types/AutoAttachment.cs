/*
 * Describes one automatic-attachment rule: a folder and file mask, the sender, recipient, subject
 * and body of the mail, how several files are grouped, what happens to files after sending, and
 * flags for zipping, subfolders and network use. An AutoAttachment can be built from a database
 * row, from explicit values, as a copy, or empty with defaults. The row and value constructors
 * first run the default one, so every property starts with a known value. AutoAttachmentList holds
 * these rules in the shared list base type, and EncoreAutoAttachmentEventArgs carries one rule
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
    /// A thin typed list over EncoreListT; its array constructor hands the array straight to the
    /// base.
    /// </summary>
    public class AutoAttachmentList : EncoreListT<AutoAttachment>
    {
        public AutoAttachmentList(AutoAttachment[] autoAttachmentArray) : base(autoAttachmentArray) { }

        public AutoAttachmentList() { }  // must be implemented for Binary serialisation!!

        protected override AutoAttachment FindByID(AutoAttachment findObject)
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// Marked as a data contract, so only the DataMember properties below are serialized.
    /// </summary>
    [DataContract]
    public class AutoAttachment
    {        
        [DataMember]
        public int IDAutoAttachData { get; set; }

        [DataMember]
        public string Folder { get; set; }
        
        [DataMember]
        public string FromAddr { get; set; }

        [DataMember]
        public string Recipient { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Body { get; set; }

        [DataMember]
        public MultipleFileHandling MultipleItemHandling { get; set; }

        [DataMember]
        public PostSendAction PostSendAction { get; set; }

        [DataMember]
        public string MoveLocation { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public bool UseNetwork { get; set; }

        [DataMember]
        public bool Zip { get; set; }

        [DataMember]
        public bool IncludeSubDirectories { get; set; }

        [DataMember]
        public string FileMask { get; set; }   // could be multiple masks

        #region construction

        /// <summary>
        /// The int, enum and bool columns up to Enabled are converted unconditionally, so a DBNull
        /// in any of them throws InvalidCastException. The four later columns are optional, and a
        /// DBNull there keeps the value set by this().
        /// </summary>
        public AutoAttachment(DataRow drData)  // default cons must be called 1st, for serialization
            : this()
        {
            IDAutoAttachData = Convert.ToInt32(drData["IDAutoAttachment"]);
            Folder = Convert.ToString(drData["Folder"]);
            FromAddr = Convert.ToString(drData["FromAddr"]);
            Recipient = Convert.ToString(drData["Recipient"]);
            Subject = Convert.ToString(drData["Subject"]);
            Body = Convert.ToString(drData["Body"]);
            // The stored integer is cast straight to the enum. C# does not check this cast, so a
            // number with no named member is kept as that raw value.
            MultipleItemHandling =
                 (MultipleFileHandling)Convert.ToInt32(drData["MultipleFileHandling"]);
            PostSendAction =
                 (PostSendAction)Convert.ToInt32(drData["PostSendAction"]);
            MoveLocation = Convert.ToString(drData["MoveLocation"]);
            Enabled = Convert.ToBoolean(drData["Enabled"]);
            // For example, a row whose Zip is DBNull leaves Zip false, as set by the default
            // constructor, instead of letting Convert.ToBoolean throw.
            if (drData["UseNetwork"] != DBNull.Value)
            {
                this.UseNetwork = Convert.ToBoolean(drData["UseNetwork"]);
            }
            if (drData["Zip"] != DBNull.Value)
            {
                this.Zip = Convert.ToBoolean(drData["Zip"]);
            }
            if (drData["IncludeSubDirectories"] != DBNull.Value)
            {
                this.IncludeSubDirectories = Convert.ToBoolean(drData["IncludeSubDirectories"]);
            }
            if (drData["FileMask"]!= DBNull.Value)
            {
                // The mask text is copied as stored, without being split or checked.
                this.FileMask = drData["FileMask"].ToString();
            }
        }

        /// <summary>
        /// Sets every property from the arguments in the same order as the row constructor. The
        /// chained default constructor runs first, but every value it sets is then overwritten.
        /// </summary>
        public AutoAttachment(int idAutoAttachData,
                              string folder,
                              string fromAddr,
                              string recipient,
                              string subject,
                              string body,
                              MultipleFileHandling multipleFileHandling,
                              PostSendAction postSendAction,
                              string moveLocation,
                              bool enabled,
                              bool useNetwork,
                              bool zip,
                              bool includeSubDirectories,
                              string fileMask)
            : this()
        {                         
            IDAutoAttachData = idAutoAttachData;
            Folder = folder;
            FromAddr = fromAddr;
            Recipient = recipient;
            Subject = subject;
            Body = body;
            MultipleItemHandling = multipleFileHandling ;
            PostSendAction = postSendAction;
            MoveLocation = moveLocation;
            Enabled = enabled;
            UseNetwork = useNetwork;
            Zip = zip;
            IncludeSubDirectories = includeSubDirectories;
            FileMask = fileMask;
        }

        /// <summary>
        /// The defaults give a disabled rule with empty text, one email per file and deletion after
        /// sending. The row constructor falls back to these same values for its optional columns.
        /// </summary>
        public AutoAttachment()  // must be implemented for Binary serialisation!!
        {
            IDAutoAttachData = 0;            
            Folder = String.Empty;
            FromAddr = String.Empty;
            Recipient = String.Empty;
            Subject = String.Empty;
            Body = String.Empty;
            MultipleItemHandling = MultipleFileHandling.EmailPerFile;  
            PostSendAction = PostSendAction.Delete;
            MoveLocation = String.Empty;
            Enabled = false;
            UseNetwork = false;
            Zip = false;
            IncludeSubDirectories = false;
            FileMask = String.Empty;
        }

        /// <summary>
        /// Copy construction
        /// </summary>
        /// <param name="autoAttachment"></param>
        public AutoAttachment(AutoAttachment autoAttachment)
        {
            // This constructor does not chain to the default one, so each of the fourteen
            // properties must be assigned here. A null argument throws NullReferenceException at
            // this first read.
            this.IDAutoAttachData = autoAttachment.IDAutoAttachData;                        
            this.Folder = autoAttachment.Folder;            
            this.FromAddr = autoAttachment.FromAddr;            
            this.Recipient = autoAttachment.Recipient;            
            this.Subject = autoAttachment.Subject;
            this.Body = autoAttachment.Body;
            this.MultipleItemHandling = autoAttachment.MultipleItemHandling;
            this.PostSendAction = autoAttachment.PostSendAction;
            this.MoveLocation = autoAttachment.MoveLocation;
            this.Enabled = autoAttachment.Enabled;
            this.UseNetwork = autoAttachment.UseNetwork;
            this.Zip = autoAttachment.Zip;
            this.IncludeSubDirectories = autoAttachment.IncludeSubDirectories;
            this.FileMask = autoAttachment.FileMask;
        }

        #endregion
    }

    /// <summary>
    /// Pairs an event type with one rule, so change notifications can carry the affected
    /// AutoAttachment.
    /// </summary>
    public class EncoreAutoAttachmentEventArgs : EncoreEventArgsT<AutoAttachment>
    {
        public EncoreAutoAttachmentEventArgs(EventTypeEnum eventType, AutoAttachment autoAttachment) : base(eventType, autoAttachment) { }
    }
}
