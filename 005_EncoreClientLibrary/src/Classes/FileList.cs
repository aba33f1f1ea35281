using System.Collections.Generic;

namespace EncoreClientLibrary.Classes
{
    /// <summary>
    /// A plain list of file names; it adds nothing to List&lt;string&gt; beyond the type name.
    /// </summary>
    public class FileList : List<string>
    {
        public FileList()
        {
            
        }
    }
}
