/*
 * Represents a subscribed IMAP folder name tied to a user-data ID and, optionally, a named-user
 * ID. It is built either from values or from a data row read by column name.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public class SubscribedImapFolder
    {
        [DataMember]
        public int IDSubscribedFolder { get; protected set; }
        [DataMember]
        public int IDUserData { get; protected set; }
        [DataMember]
        public int IDNamedUser { get; protected set; }
        [DataMember]
        public string FolderName { get; set; }

        /// <summary>
        /// IDSubscribedFolder is 0 for folders built from values. IDNamedUser keeps its default of
        /// 0 unless the three-argument overload sets it.
        /// </summary>
        public SubscribedImapFolder(int idUserData, string subscribedFolderName)
        {
            IDSubscribedFolder = 0;
            IDUserData = idUserData;
            FolderName = subscribedFolderName;
        }
        public SubscribedImapFolder(int idUserData, string subscribedFolderName, int idNamedUser)
            : this(idUserData, subscribedFolderName)
        {
            IDNamedUser = idNamedUser;
        }
        /// <summary>
        /// A DBNull in an ID column makes Convert.ToInt32 throw, while a DBNull FolderName becomes
        /// an empty string.
        /// </summary>
        public SubscribedImapFolder(DataRow dr)
        {
            IDSubscribedFolder = Convert.ToInt32(dr["IDSubscribedFolder"]);
            IDUserData = Convert.ToInt32(dr["IDUserData"]);
            IDNamedUser = Convert.ToInt32(dr["IDNamedUser"]);
            FolderName = Convert.ToString(dr["FolderName"]);
        }
    }
}
