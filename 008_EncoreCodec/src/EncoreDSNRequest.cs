/*
 * Holds a set of delivery status request fields and saves them to or loads them from XML files.
 * The fields live in a nested data class, and the outer class wraps it with forwarding properties,
 * so only that inner object is serialized. Save writes the current fields to a path, and Load
 * replaces all of them from a path. Both log a failure and return false instead of throwing.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using MimeKit;
using MimeKit.Tnef;
using EncoreUtils;


namespace EncoreCodec
{
    public class EncoreDSNRequest
    {
        /// <summary>
        /// Kept as a separate public type with a parameterless constructor and public read/write
        /// properties, as XmlSerializer needs; each property becomes an XML element in the saved
        /// file.
        /// </summary>
        public class EncoreDSNRequestData
        {
            public String Subject { get; set; }
            public String Date { get; set; }
            public String Originator { get; set; }
            public String Recipients { get; set; }
            public String MTSID { get; set; }
            public String Reason { get; set; }
            public String Note { get; set; }
            public Boolean Status { get; set; }
            public DSNType StatusType { get; set; }
            public DeliveryReportTypeEnum DRType { get; set; }
        }
        /// <summary>
        /// Every public property of the outer class reads and writes through this one object, so
        /// replacing it in Load changes all of them at once.
        /// </summary>
        private EncoreDSNRequestData m_Data;
        public EncoreDSNRequest()
        {
            m_Data = new EncoreDSNRequestData();
        }
        public String Subject
        {
            get { return m_Data.Subject; }
            set { m_Data.Subject = value; }
        }
        public String Date
        {
            get { return m_Data.Date; }
            set { m_Data.Date = value; }
        }
        public String Originator
        {
            get { return m_Data.Originator; }
            set { m_Data.Originator = value; }
        }
        public String Recipients
        {
            get { return m_Data.Recipients; }
            set { m_Data.Recipients = value; }
        }
        public String MTSID
        {
            get { return m_Data.MTSID; }
            set { m_Data.MTSID = value; }
        }
        public String Reason
        {
            get { return m_Data.Reason; }
            set { m_Data.Reason = value; }
        }
        public String Note
        {
            get { return m_Data.Note; }
            set { m_Data.Note = value; }
        }
        public Boolean Status
        {
            get { return m_Data.Status; }
            set { m_Data.Status = value; }
        }
        public DSNType StatusType
        {
            get { return m_Data.StatusType; }
            set { m_Data.StatusType = value; }
        }
        public DeliveryReportTypeEnum DRType
        {
            get { return m_Data.DRType; }
            set { m_Data.DRType = value; }
        }
        /// <summary>
        /// Returns true only after the object has been serialized and the writer closed; any
        /// exception is logged and leaves false. StreamWriter overwrites an existing file at sPath.
        /// </summary>
        public Boolean Save(String sPath)
        {
            Boolean bResult = false;
            try
            {
                XmlSerializer serializer = new XmlSerializer(m_Data.GetType());
                TextWriter writer = new StreamWriter(sPath);
                serializer.Serialize(writer, m_Data);
                writer.Close();
                bResult = true;
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreMailbag::Save", ex);
            }

            return bResult;
        }
        /// <summary>
        /// Two try levels separate the failures: an error opening the file is logged as Load2, and
        /// a bad or mismatched XML document as Load1, after which the reader is still closed. On
        /// any failure the previous m_Data stays in place and false is returned.
        /// </summary>
        public Boolean Load(String sPath)
        {
            Boolean bResult = false;
            try
            {
                XmlSerializer serializer = new XmlSerializer(m_Data.GetType());
                TextReader reader = new StreamReader(sPath);
                try
                {
                    m_Data = (EncoreDSNRequestData)serializer.Deserialize(reader);
                    bResult = true;
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreMailbag::Load1", ex);
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreMailbag::Load2", ex);
            }

            return bResult;
        }
    }
}
