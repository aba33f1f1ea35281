/*
 * Describes a shared mail delivery folder that refers to a folder through IDFolder, plus a list
 * type that looks entries up by shared-folder id and an event-args wrapper. Shared folders are
 * built new from a user id, folder id and name, optionally adding a named-user id and an existing
 * shared-folder id, or are rebuilt from a DataRow.
 */
using System;
using System.Linq;
using EncoreClientLibrary.Classes;
using System.Runtime.Serialization;
using System.Data;

namespace EncoreClientLibrary.Types
{
    public class MailDeliverySharedFolderList : EncoreListT<MailDeliverySharedFolder>
    {
        /// <param name="mailDeliverySharedFolderArr"></param>
        public MailDeliverySharedFolderList(MailDeliverySharedFolder[] mailDeliverySharedFolderArr) : base(mailDeliverySharedFolderArr)
        {
        }

        public MailDeliverySharedFolderList() : base()
        {
        }

        /// <param name="findObject"></param>
        /// <returns></returns>
        protected override MailDeliverySharedFolder FindByID(MailDeliverySharedFolder findObject)
        {
            MailDeliverySharedFolder mailDeliverySharedFolderFind = null;

            // Matches on IDSharedFolder alone and returns the first hit in list order, or null
            // when nothing matches. findObject is read once per element, so a null findObject
            // throws only when the list has items.
            mailDeliverySharedFolderFind = (from msf in this
                                            where msf.IDSharedFolder == findObject.IDSharedFolder
                                            select msf).FirstOrDefault();

            return mailDeliverySharedFolderFind;
        }
    }

    [DataContract]
    public class MailDeliverySharedFolder
    {
        #region Properties

        [DataMember]
        public int IDSharedFolder { get; set; }

        /// <summary>
        /// The protected setters mean that code outside this type and its subclasses can set
        /// IDUserData and IDNamedUser only through a constructor.
        /// </summary>
        [DataMember]
        public int IDUserData { get; protected set; }

        [DataMember]
        public int IDNamedUser { get; protected set; }

        [DataMember]
        public int IDFolder { get; set; }

        [DataMember]
        public string SharedFolderName { get; set; }

        #endregion Properties

        public MailDeliverySharedFolder(int idUserData, int idFolder, string sharedFolderName)
        {
            // Stays 0 here until the five-argument overload or the row constructor sets a real
            // value.
            IDSharedFolder = 0;
            IDUserData = idUserData;
            IDFolder = idFolder;
            SharedFolderName = sharedFolderName;
        }

        public MailDeliverySharedFolder(int idUserData, int idFolder, string sharedFolderName, int idNamedUser) : this(idUserData, idFolder, sharedFolderName)
        {
            IDNamedUser = idNamedUser;
        }

        /// <summary>
        /// The chained constructor resets IDSharedFolder to 0 first, so this body's assignment must
        /// come after it to take effect.
        /// </summary>
        public MailDeliverySharedFolder(int idUserData, int idFolder, string sharedFolderName, int idNamedUser, int idSharedFolder) : this(idUserData, idFolder, sharedFolderName)
        {
            IDNamedUser = idNamedUser;
            IDSharedFolder = idSharedFolder;
        }

        public MailDeliverySharedFolder(DataRow dr)
        {
            // Convert.ToInt32 throws on DBNull in any id column, while a DBNull name becomes an
            // empty string.
            IDSharedFolder = Convert.ToInt32(dr["IDSharedFolder"]);
            IDUserData = Convert.ToInt32(dr["IDUserData"]);
            IDNamedUser = Convert.ToInt32(dr["IDNamedUser"]);
            IDFolder = Convert.ToInt32(dr["IDFolder"]);
            SharedFolderName = Convert.ToString(dr["SharedFolderName"]);
        }
    }

    public class MailDeliverySharedFolderEventArgs : EncoreEventArgsT<MailDeliverySharedFolder>
    {
        /// <param name="eventType"></param>
        /// <param name="sharedFolder"></param>
        public MailDeliverySharedFolderEventArgs(EventTypeEnum eventType, MailDeliverySharedFolder sharedFolder) : base(eventType, sharedFolder)
        {
        }
    }
}
