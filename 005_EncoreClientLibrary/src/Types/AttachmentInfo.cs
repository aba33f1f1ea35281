/*
 * Describes one attachment or embedded message of an email by filename, subject, size and
 * compressed size, as a serialisable data contract. Both constructors first run Initialise, so
 * every property starts at an empty or zero value. ToString shows the subject for a message and
 * the filename otherwise, followed by the size formatted by a helper.
 */
using System;
using System.Runtime.Serialization;
using EncoreUtils;

namespace EncoreClientLibrary.Types {
  [DataContract]
  public class AttachmentInfo {

    #region public properties

    [DataMember]
    public string Filename {
      get;
      set;
    }

    [DataMember]
    public string Subject {
      get;
      set;
    }

    [DataMember]
    public bool Message {
      get;
      set;
    }

    [DataMember]
    public int Size {
      get;
      set;
    }

    [DataMember]
    public int CompressedSize {
      get;
      set;
    }

    #endregion

    #region constructors
    public AttachmentInfo() {
      Initialise();
    }

    public AttachmentInfo(string strFilename, string strSubject, bool bMessage, int iSize, int iCompressedSize) {
      Initialise();
      // A null filename or subject leaves the empty-string default in place, so Equals always has
      // a non-null string to call Equals on.
      if(strFilename != null) {
        Filename = strFilename;
      }
      if(strSubject != null) {
        Subject = strSubject;
      }
      Message = bMessage;
      Size = iSize;
      CompressedSize = iCompressedSize;
    }
    #endregion

    #region private functions
    private void Initialise() {
      Filename = string.Empty;
      Subject = string.Empty;
      Message = false;
      Size = 0;
      CompressedSize = 0;
    }

    #endregion

    #region public functions
    public override string ToString() {
      string s = string.Empty;
      string strSize = HelperUtils.BytesTokBytesString1DP(Size);
      if(Message) {
        s = string.Format("{0} ({1})", Subject, strSize);
      } else {
        s = string.Format("{0} ({1})", Filename, strSize);
      }

      return s;
      
    }

    public override int GetHashCode() {
      return base.GetHashCode();
    }

    public override bool Equals(object obj) {
      bool bRes = false;

      AttachmentInfo aiSource = obj as AttachmentInfo;

      if(aiSource != null) {
        // Filename and subject are compared ignoring case, along with the message flag and Size;
        // CompressedSize is left out, so the same file compressed to different sizes still
        // compares equal.
        if(Filename.Equals(aiSource.Filename, StringComparison.OrdinalIgnoreCase)
           && Subject.Equals(aiSource.Subject, StringComparison.OrdinalIgnoreCase)
           && Message == aiSource.Message
           && Size == aiSource.Size) {
          bRes = true;
        }
      }

      return bRes;
    }
    #endregion
  }

}
