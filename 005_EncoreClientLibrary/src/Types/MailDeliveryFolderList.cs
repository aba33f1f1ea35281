/*
 * Models a mail delivery folder and a plain list of them. A folder is either created new from a
 * user id and name, optionally linked to a named user, or rebuilt from a DataRow holding all three
 * ids and the name. IDUserData and IDNamedUser have protected setters, so outside code fixes them
 * only through a constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Data;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// Adds no behaviour over List; the array constructor copies the array's elements into the new
    /// list.
    /// </summary>
    public class MailDeliveryFolderList : List<MailDeliveryFolder>
    {
        /// <param name="mailDeliveryFolderArr"></param>
        public MailDeliveryFolderList(MailDeliveryFolder[] mailDeliveryFolderArr) : base(mailDeliveryFolderArr)
        {
        }

        public MailDeliveryFolderList() : base()
        {
        }
    }

    [DataContract]
    public class MailDeliveryFolder
    {
        #region Properties

        [DataMember]
        public int IDFolder { get; set; }

        [DataMember]
        public int IDUserData { get; protected set; }

        [DataMember]
        public int IDNamedUser { get; protected set; }

        [DataMember]
        public string FolderName { get; set; }

        #endregion Properties

        #region Constructors

        #endregion Constructors

        public override string ToString()
        {
            return FolderName;
        }

        /// <summary>
        /// Constructor used to create a new mail delivery folder
        /// </summary>
        /// <param name="idUserData"></param>
        /// <param name="folderName"></param>
        public MailDeliveryFolder(int idUserData, string folderName)
        {
            // IDFolder starts at 0, and IDNamedUser keeps its default of 0 when this overload is
            // used on its own.
            IDFolder = 0;
            IDUserData = idUserData;
            FolderName = folderName;
        }

        /// <summary>
        /// Constructor used to create a new link folder to created a user folder
        /// </summary>
        /// <param name="idUserData"></param>
        /// <param name="folderName"></param>
        /// <param name="idNamedUser"></param>
        public MailDeliveryFolder(int idUserData, string folderName, int idNamedUser) : this(idUserData, folderName)
        {
            // Runs after the two-argument constructor, so only IDNamedUser differs from that
            // overload's result.
            IDNamedUser = idNamedUser;
        }

        /// <param name="dr"></param>
        public MailDeliveryFolder(DataRow dr)
        {
            // A DBNull in any id column makes Convert.ToInt32 throw, while a DBNull folder name
            // becomes an empty string.
            IDFolder = Convert.ToInt32(dr["IDFolder"]);
            IDUserData = Convert.ToInt32(dr["IDUserData"]);
            IDNamedUser = Convert.ToInt32(dr["IDNamedUser"]);
            FolderName = Convert.ToString(dr["FolderName"]);
        }
    }
}
