/*
 * Copies RFC 822-style message files at the byte level. RFC822Reader splits a stream into
 * CRLF-terminated lines using a caller-supplied buffer. RFC822Writer uses it to skip or filter the
 * header block up to the first empty line, then hands the same reader to BlockCopy, so the rest is
 * copied raw from where line reading stopped. Output lines are written as UTF-8 with CRLF endings.
 */
using System;
using System.Text;
using MimeKit;
using MimeKit.Tnef;
using System.Threading;
using System.IO;
using EncoreUtils;


namespace EncoreCodec
{
    public class RFC822Reader : BinaryReader
    {
        public RFC822Reader(Stream input, Encoding encoding)
            : base(input, encoding)
        { }
        /// <summary>
        /// Returns the number of bytes consumed, including the CRLF, or -1 if the stream was
        /// already at its end; sBuffer gets the text without the CRLF. For example, "Subject:
        /// Hi\r\n" gives 13 and "Subject: Hi", and a blank "\r\n" gives 2 and an empty string,
        /// which callers use to find the end of the headers. Only '\r' ends a line, and reading
        /// stops two bytes short of the buffer length so the CR and LF still fit.
        /// </summary>
        public int ReadLine(ref String sBuffer, byte[] byteBuffer)
        {
            int iLen = 0;

            sBuffer = "";
            if (this.BaseStream.Position < this.BaseStream.Length)
            {
                try
                {
                    // If the stream ends mid-line, the EndOfStreamException is swallowed and the
                    // bytes gathered so far are returned as the last line.
                    Byte b1 = ReadByte();
                    while (b1 != '\r' && iLen < (byteBuffer.Length - 2))
                    {
                        byteBuffer[iLen] = b1;
                        iLen++;
                        b1 = ReadByte();
                    }
                    if ((Char)b1 == '\r')
                    {
                        byteBuffer[iLen] = b1;
                        iLen++;
                        Byte b2 = ReadByte();
                        if ((Char)b2 == '\n')
                        {
                            byteBuffer[iLen] = b2;
                            iLen++;
                        }
                        else
                        {
                            // A CR not followed by LF ends the line on its own; the extra byte is
                            // pushed back so the next call starts with it.
                            this.BaseStream.Position--;
                        }
                    }
                    else
                    {
                        // The buffer is full: the byte already read starts the next piece, so it
                        // is pushed back too.
                        this.BaseStream.Position--;
                    }
                }
                catch (EndOfStreamException) { }
            }
            else
                iLen = -1;

            if (iLen > 0)
            {
                // The bytes are decoded as UTF-8 here whatever encoding was passed to the
                // constructor.
                UTF8Encoding encoding = new UTF8Encoding(false);
                sBuffer = encoding.GetString(byteBuffer, 0, iLen);
                if (sBuffer.EndsWith("\r\n"))
                {
                    sBuffer = sBuffer.Substring(0, sBuffer.Length - 2);
                }
            }
            return iLen;

        }
    }

    public class RFC822Writer : BinaryWriter
    {
        private const int DEFAULT_BLOCK_COPY_CPU_DELAY = 0;
        public RFC822Writer(Stream output, Encoding encoding)
            : base(output, encoding)
        {
            this.CPUDelay = DEFAULT_BLOCK_COPY_CPU_DELAY;
        }
        #region Properties

        public int CPUDelay { get; set; }

        #endregion
        public void WriteLine(String sBuffer)
        {
            UTF8Encoding encoding = new UTF8Encoding(false);
            // The byte-array overload writes raw bytes with no length prefix, which Write(string)
            // would add.
            Write(encoding.GetBytes(sBuffer + "\r\n"));
        }
        /// <summary>
        /// Copies from the reader's current position to its end in 20 KB chunks, so bytes ReadLine
        /// has already consumed are not copied. It sleeps CPUDelay milliseconds before each chunk;
        /// the default of 0 only yields the thread's time slice.
        /// </summary>
        public void BlockCopy(BinaryReader brFrom)
        {
            byte[] byteBuffer = new byte[20 * 1024];
            int len = brFrom.Read(byteBuffer, 0, byteBuffer.Length);
            while (len > 0)
            {
                Thread.Sleep(this.CPUDelay);
                Write(byteBuffer, 0, len);
                len = brFrom.Read(byteBuffer, 0, byteBuffer.Length);
            }
        }
        public void AppendBodyFile(String sFile, Boolean bSkipHeader = true)
        {
            Byte[] byteBuffer = new Byte[20 * 1024];
            FileStream fileIn = null;
            RFC822Reader brIn = null;

            try
            {
                fileIn = new FileStream(sFile, FileMode.Open, FileAccess.Read);

                brIn = new RFC822Reader(fileIn, System.Text.Encoding.UTF8);
                // Lines up to and including the first empty line are discarded; if the file has no
                // empty line, this consumes everything and nothing is copied.
                if (bSkipHeader)
                {
                    String sLine = "";
                    while (brIn.ReadLine(ref sLine, byteBuffer) != -1)
                    {
                        if (sLine == "")
                        {
                            break;
                        }
                    }
                }

                BlockCopy(brIn);
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreMailbag::AppendBodyFile", ex);
            }

            // Closing happens after the catch, so the streams are released whether or not the copy
            // failed.
            if (brIn != null)
                brIn.Close();

            if (fileIn != null)
                fileIn.Close();
        }
        // We need to skip x-sender: and x-receiver:, since these are not
        // genuine properties
        public void AppendMessageFile(String sRFC822File)
        {
            Byte[] byteBuffer = new Byte[20 * 1024];
            FileStream fileIn = null;
            RFC822Reader brIn = null;
            try
            {
                fileIn = new FileStream(sRFC822File, FileMode.Open, FileAccess.Read);

                brIn = new RFC822Reader(fileIn, System.Text.Encoding.UTF8);

                String sLine = "";
                while (brIn.ReadLine(ref sLine, byteBuffer) != -1)
                {
                    bool bKeep = true;
                    // Prefixes are compared after ToLower, so "X-Sender:" in any letter case is
                    // dropped as well.
                    if (sLine.ToLower().StartsWith("x-sender:"))
                    {
                        bKeep = false;
                    }

                    if (sLine.ToLower().StartsWith("x-receiver:"))
                    {
                        bKeep = false;
                    }
                    if (sLine.ToLower().StartsWith("x-gtmailplus-"))
                    {
                        bKeep = false;
                    }
                    if (bKeep)
                    {
                        WriteLine(sLine);
                    }

                    // The blank separator line was already written above, so the output keeps the
                    // header/body boundary before the raw body copy.
                    if (sLine == "")
                    {
                        break;
                    }
                }

                BlockCopy(brIn);

            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreMailbag::AppendMessageFile", ex);
            }

            if (brIn != null)
                brIn.Close();

            if (fileIn != null)
                fileIn.Close();
        }
    }
}
