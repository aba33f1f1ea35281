using System;
using System.IO;
using EncoreUtils;

namespace EncoreCodec
{
    /// <summary>
    /// File operations on the mail queues. A failure is logged and reported by the result, not
    /// thrown, so a queue scan goes on with the next file.
    /// </summary>
    public static class EncoreMailbag
    {
        public static Boolean FileMove(String sSource, String sTarget)
        {
            try
            {
                File.Move(sSource, sTarget);
                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreMailbag::FileMove", ex);
            }
            return false;
        }

        public static Boolean FileCopy(String sSource, String sTarget, Boolean bOverwrite)
        {
            try
            {
                File.Copy(sSource, sTarget, bOverwrite);
                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreMailbag::FileCopy", ex);
            }
            return false;
        }

        public static Boolean FileDelete(String sFile)
        {
            try
            {
                File.Delete(sFile);
                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreMailbag::FileDelete", ex);
            }
            return false;
        }
    }
}
