/*
 * Keeps named settings as strings in a SettingsCollection and converts them on the way in and out.
 * Typed getters read the string and parse it, falling back to a default when the read or the parse
 * throws. Typed setters format the value, using the invariant culture for double and Decimal, and
 * funnel into SetValue(string, string, string). The collection can be written as a
 * SettingsCollection XML element, either to a string or to a file, and LoadSettings rebuilds it
 * from such a document, replacing what was there.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Xml;
using SimpleImpersonation;

using Ixmeren.Discovery;

using EncoreUtils;
using EncoreClientLibrary;
using EncoreClientLibrary.Classes;
using System.Net.Http;
using Newtonsoft.Json;

namespace EncoreClientLibrary.Classes
{
    [DataContract]
    public class SettingsStore
    {
        /// <summary>
        /// This is the store's only serialized member; every getter and setter reaches it by key,
        /// and LoadSettings replaces it with a new collection.
        /// </summary>
        [DataMember] protected SettingsCollection m_Settings;
        [System.ComponentModel.Browsable(false)]
        public SettingsCollection Settings { get { return m_Settings; } }
        public SettingsStore()
        {
            m_Settings = new SettingsCollection();
        }
        /// <summary>
        /// Keeps a reference to the given collection rather than building a new one, so changes
        /// made through this store are seen by whoever else holds it; null gives an empty
        /// collection.
        /// </summary>
        public SettingsStore(SettingsCollection settings)
        {
            if (settings != null)
                m_Settings = settings;
            else
                m_Settings = new SettingsCollection();
        }
        /// <summary>
        /// Passes the source store's collection to the SettingsCollection constructor instead of
        /// keeping the source object; a null source gives an empty collection.
        /// </summary>
        public SettingsStore(SettingsStore settingsStore)
        {
            if (settingsStore != null)
                m_Settings = new SettingsCollection(settingsStore.m_Settings);
            else
                m_Settings = new SettingsCollection();
        }
        /// <summary>
        /// Returns null when the key can't be read or its text isn't a member of tType. Enum.Parse
        /// here is case-sensitive and also accepts numeric text: for ConfigState, "Apply" and "3"
        /// both give Apply, while "apply" throws and yields null.
        /// </summary>
        public Enum GetEnum(string strSetting, Type tType)
        {
            Enum eRet = null;
            try
            {
                eRet = (Enum)System.Enum.Parse(tType, m_Settings[strSetting]);
            }
            catch
            { }

            return eRet;
        }
        public Enum GetEnum(string strSetting, Type tType, Enum eDefault)
        {
            Enum eRet = eDefault;
            try
            {
                eRet = (Enum)System.Enum.Parse(tType, m_Settings[strSetting]);
            }
            catch
            { }

            return eRet;
        }
        public UInt32 GetUInt32(string strSetting) { return GetUInt32(strSetting, 0); }
        /// <summary>
        /// Any exception, from the lookup or from UInt32.Parse, leaves uiDefault in place: for a
        /// stored "-1", Parse throws OverflowException and GetUInt32(key, 5) returns 5.
        /// </summary>
        public UInt32 GetUInt32(string strSetting, UInt32 uiDefault)
        {
            UInt32 nRet = uiDefault;
            try
            {
                nRet = UInt32.Parse(m_Settings[strSetting]);
            }
            catch
            { }

            return nRet;
        }
        public int GetInt32(string strSetting) { return GetInt32(strSetting, 0); }
        public int GetInt32(string strSetting, int iDefault)
        {
            int nRet = iDefault;
            try
            {
                nRet = Int32.Parse(m_Settings[strSetting]);
            }
            catch
            { }

            return nRet;
        }
        public double GetDouble(string strSetting) { return GetDouble(strSetting, 0); }
        /// <summary>
        /// Parses with the invariant culture, matching the double SetValue overloads, so a stored
        /// "1.5" reads as 1.5 even on a machine whose culture uses a comma decimal separator.
        /// </summary>
        public double GetDouble(string strSetting, double dDefault)
        {
            double dRet = dDefault;
            try
            {
                dRet = Double.Parse(m_Settings[strSetting], System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            { }

            return dRet;
        }
        public Decimal GetDecimal(string strSetting) { return GetDecimal(strSetting, 0); }
        public Decimal GetDecimal(string strSetting, Decimal dDefault)
        {
            Decimal dRet = dDefault;
            try
            {
                dRet = Decimal.Parse(m_Settings[strSetting], System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            { }

            return dRet;
        }
        public Boolean GetBool(string strSetting) { return GetBool(strSetting, false); }
        /// <summary>
        /// Boolean.Parse accepts "True" or "False" in any letter case, which covers what the
        /// Boolean setters write; any other text gives bDefault.
        /// </summary>
        public Boolean GetBool(string strSetting, Boolean bDefault)
        {
            Boolean bRet = bDefault;
            try
            {
                bRet = Boolean.Parse(m_Settings[strSetting]);
            }
            catch
            { }

            return bRet;
        }
        public string GetString(string strSetting) { return GetString(strSetting, string.Empty); }
        /// <summary>
        /// There is no parse step, so the default is used only when the lookup itself throws.
        /// </summary>
        public string GetString(string strSetting, string strDefault)
        {
            string strRet = strDefault;
            try
            {
                strRet = m_Settings[strSetting];
            }
            catch
            { }

            return strRet;
        }
        /// <summary>
        /// This getter has no default overload: a failed lookup or conversion returns
        /// DateTime.MinValue.
        /// </summary>
        public DateTime GetDateTime(string strSetting)
        {
            DateTime dtRet = DateTime.MinValue;
            try
            {
                dtRet = HelperUtils.StringToDateTime(m_Settings[strSetting]);
            }
            catch
            { }

            return dtRet;
        }

        /// <summary>
        /// Goes through GetString, so a failed lookup hands strDefault to the list conversion
        /// rather than returning a default list.
        /// </summary>
        public List<string> GetStringList(string strSetting, string strDefault)
        {
            return JobHelpers.ListToStringList(GetString(strSetting, strDefault));
        }
        public List<string> GetStringList(string strSetting)
        {
            return JobHelpers.ListToStringList(GetString(strSetting));
        }
        /// <summary>
        /// Writes when the key already exists or when the value differs from its default, so
        /// defaults are not added to a store that lacks them. For example, SetValue("Port", 25, 25)
        /// stores nothing on a store without "Port", but on a store holding "30" it writes "25".
        /// </summary>
        public void SetValue(string strSetting, string strValue, string strDefault)
        {
            Boolean bSet = false;
            if (m_Settings.ContainsKey(strSetting))
                bSet = true;
            else if (strValue != strDefault)
                bSet = true;

            if (bSet)
                SetValue(strSetting, strValue);
        }
        /// <summary>
        /// Unconditional write; every write made by the other setters ends here.
        /// </summary>
        public void SetValue(string strSetting, string strValue)
        {
            m_Settings[strSetting] = strValue;
        }
        public void SetValue(string strSetting, UInt32 uiValue, UInt32 uiDefault)
        {
            SetValue(strSetting, uiValue.ToString(), uiDefault.ToString());
        }
        /// <summary>
        /// Like each single-value overload that passes string.Empty as the default, this always
        /// writes, since the formatted value is never empty.
        /// </summary>
        public void SetValue(string strSetting, UInt32 uiValue)
        {
            SetValue(strSetting, uiValue.ToString(), string.Empty);
        }
        public void SetValue(string strSetting, int iValue, int iDefault)
        {
            SetValue(strSetting, iValue.ToString(), iDefault.ToString());
        }
        public void SetValue(string strSetting, int iValue)
        {
            SetValue(strSetting, iValue.ToString(), string.Empty);
        }
        public void SetValue(string strSetting, double dValue, double dDefault)
        {
            // Both the value and the default are formatted with the invariant culture, so the
            // default comparison is between like strings and GetDouble can read the value back on
            // any machine.
            SetValue(strSetting, dValue.ToString(System.Globalization.CultureInfo.InvariantCulture), dDefault.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        public void SetValue(string strSetting, double dValue)
        {
            SetValue(strSetting, dValue.ToString(System.Globalization.CultureInfo.InvariantCulture), string.Empty);
        }
        public void SetValue(string strSetting, Decimal dValue, Decimal dDefault)
        {
            SetValue(strSetting, dValue.ToString(System.Globalization.CultureInfo.InvariantCulture), dDefault.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        public void SetValue(string strSetting, Decimal dValue)
        {
            SetValue(strSetting, dValue.ToString(System.Globalization.CultureInfo.InvariantCulture), string.Empty);
        }
        public void SetValue(string strSetting, Enum eValue, Enum eDefault)
        {
            SetValue(strSetting, eValue.ToString(), eDefault.ToString());
        }
        public void SetValue(string strSetting, Enum eValue)
        {
            SetValue(strSetting, eValue.ToString(), string.Empty);
        }
        public void SetValue(string strSetting, Boolean bValue, Boolean bDefault)
        {
            SetValue(strSetting, bValue.ToString(), bDefault.ToString());
        }
        public void SetValue(string strSetting, Boolean bValue)
        {
            SetValue(strSetting, bValue.ToString(), string.Empty);
        }
        public void SetValue(string strSetting, DateTime dtValue, DateTime dtDefault)
        {
            SetValue(strSetting, HelperUtils.DateTimeToString(dtValue), HelperUtils.DateTimeToString(dtDefault));
        }
        public void SetValue(string strSetting, DateTime dtValue)
        {
            SetValue(strSetting, HelperUtils.DateTimeToString(dtValue));
        }

        /// <summary>
        /// The list is joined by JobHelpers.StringListToString before the comparison, so strDefault
        /// has to be given in that joined form.
        /// </summary>
        public void SetValue(string strSetting, List<string> lstrValues, string strDefault)
        {
            SetValue(strSetting, JobHelpers.StringListToString(lstrValues), strDefault);
        }

        public void SetValue(string strSetting, List<string> lstrValues)
        {
            SetValue(strSetting, JobHelpers.StringListToString(lstrValues));
        }

        /// <summary>
        /// Builds a SettingsCollection element with one child per entry, named after the key and
        /// holding the value as text; for example, key "Port" with value "25" becomes
        /// &lt;Port&gt;25&lt;/Port&gt;. The element is created in xdSave but not attached to it. A
        /// key that isn't a valid XML name makes CreateElement throw.
        /// </summary>
        XmlElement SaveSettings(XmlDocument xdSave)
        {
            XmlElement xeSave = xdSave.CreateElement("SettingsCollection");
            foreach (KeyValuePair<string, string> kvp in m_Settings)
            {
                XmlElement xeItem = xdSave.CreateElement(kvp.Key);
                xeItem.InnerText = kvp.Value;
                xeSave.AppendChild(xeItem);
            }

            return xeSave;
        }
        /// <summary>
        /// Returns the element's markup with no XML declaration, the form LoadFromXML reads back;
        /// any failure returns an empty string, which LoadFromXML treats as nothing to load.
        /// </summary>
        public string SaveToXML()
        {
            string strOut = string.Empty;

            try
            {
                XmlDocument xdOutDoc = new XmlDocument();
                XmlElement xeSettings = SaveSettings(xdOutDoc);
                strOut = xeSettings.OuterXml;
            }
            catch
            { }

            return strOut;
        }
        public void SaveXmlSettings(string strFilename)
        {
            try
            {
                XmlDocument xdOutDoc = new XmlDocument();

                // The declaration must be the document's first node, so it is appended before the
                // settings element.
                XmlDeclaration xdNew = xdOutDoc.CreateXmlDeclaration("1.0", "UTF-8", string.Empty);
                XmlNode xn = xdOutDoc.CreateElement("SettingsCollection");
                xdOutDoc.AppendChild(xdNew);
                xdOutDoc.AppendChild(SaveSettings(xdOutDoc));
                xdOutDoc.Save(strFilename);
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("SettingsStore::SaveXmlSettings", e);
            }
        }
        /// <summary>
        /// Load is outside any try, so a missing or malformed file throws to the caller and the
        /// current settings stay as they were.
        /// </summary>
        public void LoadXmlSettings(string strFilename)
        {
            XmlDocument xdXmlSettings = new XmlDocument();
            xdXmlSettings.Load(strFilename);
            LoadSettings(xdXmlSettings);
        }
        /// <summary>
        /// An empty string leaves the current settings untouched, and malformed XML throws from
        /// LoadXml before they are replaced.
        /// </summary>
        public void LoadFromXML(string strXML)
        {
            if (strXML != string.Empty)
            {
                XmlDocument xdXmlSettings = new XmlDocument();
                xdXmlSettings.LoadXml(strXML);
                LoadSettings(xdXmlSettings);
            }
        }

        /// <summary>
        /// Replaces the collection before reading, so a root element with another name leaves the
        /// store empty, and an exception partway through keeps only the entries added before it.
        /// </summary>
        void LoadSettings(XmlDocument xdXmlSettings)
        {
            m_Settings = new SettingsCollection();

            try
            {
                if (xdXmlSettings.DocumentElement.Name == "SettingsCollection")
                {
                    XmlNodeList xnlSettings = xdXmlSettings.DocumentElement.ChildNodes;
                    foreach (XmlNode xn in xnlSettings)
                    {
                        // Values are written as text; a value held as child elements is a
                        // string list saved before that, and is read back as its markup.
                        m_Settings.Add(xn.Name, xn.SelectSingleNode("*") != null ? xn.InnerXml : xn.InnerText);
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("SettingsStore::LoadSettings", e);
            }
        }
    }

}
