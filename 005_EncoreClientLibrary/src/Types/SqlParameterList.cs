/*
 * Maps parameter names to values; Add forwards to Dictionary.Add, so a duplicate name throws
 * ArgumentException.
 */
using System.Collections.Generic;

namespace EncoreClientLibrary.Types
{
    public class SqlParameterList : Dictionary<string,object>
    {
        public void Add(string strKey, object oValue)
        {
            base.Add(strKey, oValue);
        }
    }
}
