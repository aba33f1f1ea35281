// Stands in for the LumiSoft.Net library: the growing in-memory stream the IMAP append handler writes to.
using System.IO;

namespace LumiSoft.Net.IO
{
    public class MemoryStreamEx : MemoryStream
    {
        public MemoryStreamEx(int capacity) : base(capacity)
        {
        }
    }
}
