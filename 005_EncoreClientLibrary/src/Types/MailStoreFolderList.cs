/*
 * Holds a mail store folder's id, owning user id and name. A folder is created new with IDFolder 0
 * or loaded from a DataRow, and its list type is a plain List with no extra members.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EncoreClientLibrary.Types
{
    public class MailStoreFolderList : List<MailStoreFolder>
    {
    }

    public class MailStoreFolder
    {
        #region Properties

        public int IDFolder { get; set; }

        public int IDUserData { get; protected set; }

        public string FolderName { get; set; }

        #endregion Properties

        #region Constructors

        #endregion Constructors

        public MailStoreFolder(int idUserData, string folderName)
        {
            IDFolder = 0;
            IDUserData = idUserData;
            FolderName = folderName;
        }

        public MailStoreFolder(DataRow dr)
        {
            // Column names must match exactly, and DBNull ids make Convert.ToInt32 throw.
            IDFolder = Convert.ToInt32(dr["IDFolder"]);
            IDUserData = Convert.ToInt32(dr["IDUserData"]);
            FolderName = Convert.ToString(dr["FolderName"]);
        }
    }
}
