/*
 * Groups the physical lines of one message header field. HeaderData holds the first line plus any
 * folded continuation lines, and each HeaderLine keeps the decoded text with its own copy of the
 * raw bytes so the line can be written back unchanged.
 */
using System.Collections.Generic;

namespace EncoreMTABase
{
    public class HeaderData : List<HeaderLine>
	{
        public HeaderData(string strStringBuffer, byte[] byBuffer, int iSize)
		{
            AddHeaderLine(strStringBuffer, byBuffer, iSize);
        }

        public void AddHeaderLine(string strStringBuffer, byte[] byBuffer, int iSize)
		{
            Add(new HeaderLine(strStringBuffer, byBuffer, iSize));
        }
    }

    public class HeaderLine
    {
        public string StringBuffer { get; private set; }
		public byte[] ByteBuffer { get; private set; }
        public int    Size { get; private set; }

        public HeaderLine(string strStringBuffer, byte[] byBuffer, int iSize)
        {
            StringBuffer = strStringBuffer;
            ByteBuffer   = new byte[1024];

            // BlockCopy throws if iSize exceeds the 1024-byte target or the length of byBuffer.
            System.Buffer.BlockCopy(byBuffer, 0, ByteBuffer, 0, iSize);
            
            Size         = iSize;
        }
    }
}
