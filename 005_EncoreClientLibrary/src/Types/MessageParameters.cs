/*
 * Describes a message so it can be checked against rules: sender, recipient, subject, size in
 * bytes, attachments given as filename and size, and a priority flag. The constructors set
 * nothing, so the strings and Attachments start as null until callers fill them in.
 * MailbagList.MatchMailbags reads only MessageSize and HighPriority.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types {
  [DataContract]
  public class MessageParameters {
    #region public properties
    [DataMember]
    public string Sender {
      get;
      set;
    }

    [DataMember]
    public string Recipient {
      get;
      set;
    }

    [DataMember]
    public string Subject {
      get;
      set;
    }

    /// <summary>
    /// Message size in bytes
    /// </summary>
    [DataMember]
    public int MessageSize {
      get;
      set;
    }

    [DataMember]
    public AttachmentCriteriaList Attachments {
      get;
      set;
    }

    [DataMember]
    public bool HighPriority {
      get;
      set;
    }

    #endregion


    public MessageParameters()
      : base() {

    }

  }

  public class AttachmentCriteriaList : List<AttachmentCriteria> {
    public AttachmentCriteriaList()
      : base() {

    }
  }

  [DataContract]
  public class AttachmentCriteria {

    #region public properties
    [DataMember]
    public string Filename {
      get;
      set;
    }

    [DataMember]
    public int Filesize {
      get;
      set;
    }
    #endregion

    public AttachmentCriteria()
      : base() {
    }

  }
}
