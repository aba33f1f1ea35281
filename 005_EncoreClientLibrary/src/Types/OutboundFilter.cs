/*
 * An outbound filter rule: an email pattern in EmailValue, whether matching recipients are
 * allowed, and an optional size limit. Except for the id, the Guid and IgnoringSizeLimit, its
 * values live in the SettingsStore under fixed keys with defaults (allowed, checking on, size
 * limit off, limit 100). OutboundFilterList matches recipients against EmailValue and sets
 * IgnoringSizeLimit when a size-limited filter lets a message through.
 */
using EncoreClientLibrary.Classes;
using EncoreUtils;
using System;
using System.Data;
using System.Runtime.Serialization;
using System.Text;


namespace EncoreClientLibrary.Types {
  [DataContract]
  public class OutboundFilter {

    #region properties

    [DataMember]
    public int IDOutboundFilter {
      get;
      set;
    }
    /// <summary>
    /// Unique outbound filter identifier
    /// </summary>
    [DataMember]
    public Guid UniqueID {
      get;
      set;
    }

    [DataMember]
    public SettingsStore OutboundFilterSettings {
      get;
      set;
    }

    [DataMember]
    public bool IgnoringSizeLimit {
      get;
      set;
    }

    public bool CheckEmail {
      get { return OutboundFilterSettings.GetBool("CheckEmail", true); }
      set { OutboundFilterSettings.SetValue("CheckEmail", value); }
    }

    public String EmailValue {
      get { return OutboundFilterSettings.GetString("EmailValue"); }
      set { OutboundFilterSettings.SetValue("EmailValue", value); }
    }

    public bool Allowed {
      get { return OutboundFilterSettings.GetBool("Allowed", true); }
      set { OutboundFilterSettings.SetValue("Allowed", value); }
    }

    public bool EnableSizeLimit {
      get { return OutboundFilterSettings.GetBool("EnableSizeLimit", false); }
      set { OutboundFilterSettings.SetValue("EnableSizeLimit", value); }
    }

    public int SizeLimit {
      // OutboundFilterList multiplies this by 1024 before comparing it with the message size, so
      // the default of 100 becomes 102400.
      get { return OutboundFilterSettings.GetInt32("SizeLimit", 100); }
      set { OutboundFilterSettings.SetValue("SizeLimit", value); }
    }

    public bool OverridePolicy {
      get { return OutboundFilterSettings.GetBool("OverridePolicy", false); }
      set { OutboundFilterSettings.SetValue("OverridePolicy", value); }
    }
    #endregion

    #region constructors
    public OutboundFilter() {
      IDOutboundFilter = 0;
      UniqueID = Guid.NewGuid();
      OutboundFilterSettings = new SettingsStore();
    }

    /// <summary>
    /// The row must supply IDOutboundFilter. A UniqueID that cannot be read is logged and the fresh
    /// Guid is kept. No settings are read from the row, so they stay at their store defaults.
    /// </summary>
    public OutboundFilter(DataRow drData)
      : this() {

      IDOutboundFilter = Convert.ToInt32(drData["IDOutboundFilter"]);
      try {
        UniqueID = new Guid(drData["UniqueID"].ToString());
      } catch(Exception e) {
        TraceLogger.WriteException("OutboundFilter::OutboundFilter", e);
      }
    }
    #endregion


  }
}
