// Stands in for the LumiSoft.Net library: the IMAP server's types and events its callers use. Plain stand-in: the
// server listens on its bindings, raises SessionCreated, and answers each connection with BYE; no command is served.
using System;
using System.Collections.Generic;
using System.IO;
using LumiSoft.Net.Mail;
using LumiSoft.Net.TCP;

namespace LumiSoft.Net.IMAP.Server
{
    public class IMAP_Server : TCP_Server<IMAP_Session>
    {
    }

    public class IMAP_MessageInfo
    {
        public IMAP_MessageInfo(string id, long uid, string[] flags, int size, DateTime internalDate)
        {
            ID = id;
            UID = uid;
            Flags = flags;
            Size = size;
            InternalDate = internalDate;
        }

        public string ID { get; }
        public long UID { get; }
        public string[] Flags { get; }
        public int Size { get; }
        internal DateTime InternalDate { get; }
    }

    public class IMAP_Session : TCP_ServerSession
    {
        public string SelectedFolderName { get; internal set; }

        /// <summary>
        /// This stub never raises any of these events, so handlers added here are never called; in
        /// LumiSoft.Net each is raised while the session serves the matching IMAP command.
        /// </summary>
        public event EventHandler<IMAP_e_Login> Login;
        public event EventHandler<IMAP_e_Namespace> Namespace;
        public event EventHandler<IMAP_e_LSub> LSub;
        public event EventHandler<IMAP_e_Folder> Subscribe;
        public event EventHandler<IMAP_e_Folder> Unsubscribe;
        public event EventHandler<IMAP_e_List> List;
        public event EventHandler<IMAP_e_Folder> Create;
        public event EventHandler<IMAP_e_Folder> Delete;
        public event EventHandler<IMAP_e_Rename> Rename;
        public event EventHandler<IMAP_e_GetAcl> GetAcl;
        public event EventHandler<IMAP_e_ListRights> ListRights;
        public event EventHandler<IMAP_e_MyRights> MyRights;
        public event EventHandler<IMAP_e_Select> Select;
        public event EventHandler<IMAP_e_Append> Append;
        public event EventHandler<IMAP_e_MessagesInfo> GetMessagesInfo;
        public event EventHandler<IMAP_e_Search> Search;
        public event EventHandler<IMAP_e_Fetch> Fetch;
        public event EventHandler<IMAP_e_Expunge> Expunge;
        public event EventHandler<IMAP_e_Store> Store;
        public event EventHandler<IMAP_e_Copy> Copy;

        internal override void RefuseConnection()
        {
            WriteLine("* BYE Too many connections, try again later.");
        }

        internal override void Run()
        {
            WriteLine("* BYE IMAP service not available.");
        }
    }

    public class IMAP_e_Login : EventArgs
    {
        public string UserName { get; internal set; }
        public string Password { get; internal set; }
        public bool IsAuthenticated { get; set; }
    }

    public class IMAP_e_Namespace : EventArgs
    {
        public IMAP_r_u_Namespace NamespaceResponse { get; set; }
    }

    public class IMAP_e_List : EventArgs
    {
        public string FolderReferenceName { get; internal set; }
        public string FolderFilter { get; internal set; }
        public List<IMAP_r_u_List> Folders { get; } = new List<IMAP_r_u_List>();
    }

    public class IMAP_e_LSub : EventArgs
    {
        public string FolderReferenceName { get; internal set; }
        public string FolderFilter { get; internal set; }
        public List<IMAP_r_u_LSub> Folders { get; } = new List<IMAP_r_u_LSub>();
    }

    public class IMAP_e_Folder : EventArgs
    {
        public string Folder { get; internal set; }
        public IMAP_r_ServerStatus Response { get; set; }
    }

    public class IMAP_e_Rename : EventArgs
    {
        public string CmdTag { get; internal set; }
        public string CurrentFolder { get; internal set; }
        public string NewFolder { get; internal set; }
        public IMAP_r_ServerStatus Response { get; set; }
    }

    public class IMAP_e_GetAcl : EventArgs
    {
        public string Folder { get; internal set; }
        public List<IMAP_r_u_Acl> AclResponses { get; } = new List<IMAP_r_u_Acl>();
        public IMAP_r_ServerStatus Response { get; set; }
    }

    public class IMAP_e_ListRights : EventArgs
    {
        public string Folder { get; internal set; }
        public string Identifier { get; internal set; }
        public IMAP_r_u_ListRights ListRightsResponse { get; set; }
        public IMAP_r_ServerStatus Response { get; set; }
    }

    public class IMAP_e_MyRights : EventArgs
    {
        public string Folder { get; internal set; }
        public IMAP_r_u_MyRights MyRightsResponse { get; set; }
        public IMAP_r_ServerStatus Response { get; set; }
    }

    public class IMAP_e_Select : EventArgs
    {
        public string CmdTag { get; internal set; }
        public string Folder { get; internal set; }
        /// <summary>The folder's UIDVALIDITY.</summary>
        public int FolderUID { get; set; }
        public IMAP_r_ServerStatus ErrorResponse { get; set; }
    }

    public class IMAP_e_Append : EventArgs
    {
        public string Folder { get; internal set; }
        public string[] Flags { get; internal set; }
        /// <summary>DateTime.MinValue when the client gave none.</summary>
        public DateTime InternalDate { get; internal set; }
        /// <summary>The stream the appended message is written to; Completed is raised once it is all there.</summary>
        public Stream Stream { get; set; }
        public IMAP_r_ServerStatus Response { get; set; }

        /// <summary>
        /// Nothing in this stub raises Completed, so a handler added to it never runs.
        /// </summary>
        public event EventHandler Completed;
    }

    public class IMAP_e_MessagesInfo : EventArgs
    {
        public string Folder { get; internal set; }
        public List<IMAP_MessageInfo> MessagesInfo { get; } = new List<IMAP_MessageInfo>();
    }

    public class IMAP_e_Search : EventArgs
    {
        internal List<long> Matches { get; } = new List<long>();

        public IMAP_Search_Key Criteria { get; internal set; }
        public IMAP_r_ServerStatus Response { get; set; }

        public void AddMessage(long uid)
        {
            Matches.Add(uid);
        }
    }

    public class IMAP_e_Fetch : EventArgs
    {
        internal List<KeyValuePair<IMAP_MessageInfo, Mail_Message>> Data { get; } = new List<KeyValuePair<IMAP_MessageInfo, Mail_Message>>();

        public IMAP_MessageInfo[] MessagesInfo { get; internal set; }
        public IMAP_Fetch_DataType FetchDataType { get; internal set; }
        public IMAP_r_ServerStatus Response { get; set; }

        public void AddData(IMAP_MessageInfo messageInfo, Mail_Message message)
        {
            Data.Add(new KeyValuePair<IMAP_MessageInfo, Mail_Message>(messageInfo, message));
        }
    }

    public class IMAP_e_Expunge : EventArgs
    {
        public IMAP_MessageInfo MessageInfo { get; internal set; }
        public IMAP_r_ServerStatus Response { get; set; }
    }

    public class IMAP_e_Store : EventArgs
    {
        public IMAP_MessageInfo MessageInfo { get; internal set; }
        public IMAP_Flags_SetType FlagsSetType { get; internal set; }
        public string[] Flags { get; internal set; }
        public IMAP_r_ServerStatus Response { get; set; }
    }

    public class IMAP_e_Copy : EventArgs
    {
        public string SourceFolder { get; internal set; }
        public string TargetFolder { get; internal set; }
        public IMAP_MessageInfo[] MessagesInfo { get; internal set; }
        public IMAP_r_ServerStatus Response { get; set; }
    }
}
