using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using EncoreClientLibrary.Classes;

using Chilkat;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// Note this class cannot derive from encorelistT or eventargsT because they require default constructors
    /// which are useless for this class which requires the backup credentials as part of its construction
    /// in order to sensibly support WCF serialisation.
    /// </summary>
    public class BackupInfoList : List<BackupInfo>
    {
        /// <summary>
        /// A plain List, so no FindByID override is needed here.
        /// </summary>
        public BackupInfoList(BackupInfo[] backupInfoArray) : base(backupInfoArray) { }

        public BackupInfoList() { }  // must be implemented for Binary serialisation!!        
    }   
}
