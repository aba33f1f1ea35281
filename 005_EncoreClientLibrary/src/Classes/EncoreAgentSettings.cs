/*
 * Holds the agent's identifier and logging level and reads them from an XML file in the data
 * directory. LoadSettings deserializes the whole object with XmlSerializer, which fills the public
 * read/write properties. Nothing here writes the file.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Linq;
using EncoreUtils;

namespace EncoreClientLibrary.Classes
{
    public class EncoreAgentSettings
    {
        /// <summary>
        /// Built once, when the type is first used, by appending the file name to
        /// HelperUtils.DataBasePath with a backslash.
        /// </summary>
        static string m_strFilename = HelperUtils.DataBasePath + "\\AgentSettings.xml";

        public Guid AgentID { get; set; }

        public int LoggingLevel { get; set; }

        public static EncoreAgentSettings LoadSettings()
        {
            EncoreAgentSettings encoreApSvcSettings = new EncoreAgentSettings();
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(m_strFilename, FileMode.Open);
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(EncoreAgentSettings));
                encoreApSvcSettings = (EncoreAgentSettings)xmlSerializer.Deserialize(fileStream);
                TraceLogger.WriteLine(3, "Loaded settings from: {0}", m_strFilename);
            }
            catch (Exception ex)
            {
                TraceLogger.WriteLine(3, ex.Message);
                // Any failure, such as a missing file or malformed XML, returns null rather than a
                // default object, so callers must check the result. The error message is logged at
                // level 3.
                encoreApSvcSettings = null;
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
            return encoreApSvcSettings;
        } // LoadSettings
    } // EncoreAgentSettings class
} // namespace EncoreClientLibrary.Classes
