// Stands in for the LumiSoft.Net library: the IMAP responses, flags, sequence sets and search keys its callers use
// (plain: the stand-in IMAP server does not speak the protocol).
using System;
using System.Collections.Generic;
using System.Linq;

namespace LumiSoft.Net.IMAP
{
    public enum IMAP_Fetch_DataType
    {
        MessageHeader,
        MessageStructure,
        FullMessage
    }

    public enum IMAP_Flags_SetType
    {
        Add,
        Remove,
        Replace
    }

    public static class IMAP_t_MsgFlags
    {
        public const string Recent = "\\Recent";
    }

    public static class IMAP_Utils
    {
        /// <summary>The flags with those to add that are not there yet (flags compare without case; empty entries dropped).</summary>
        public static string[] MessageFlagsAdd(string[] flags, string[] flagsToAdd)
        {
            return flags.Concat(flagsToAdd).Where(f => !string.IsNullOrEmpty(f)).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>The flags less those to remove (flags compare without case; empty entries dropped).</summary>
        public static string[] MessageFlagsRemove(string[] flags, string[] flagsToRemove)
        {
            return flags.Where(f => !string.IsNullOrEmpty(f) && !flagsToRemove.Contains(f, StringComparer.OrdinalIgnoreCase)).ToArray();
        }
    }

    public class IMAP_r_ServerStatus
    {
        public IMAP_r_ServerStatus(string commandTag, string responseCode, string responseText)
            : this(commandTag, responseCode, null, null, responseText)
        {
        }

        public IMAP_r_ServerStatus(string commandTag, string responseCode, string optionalResponseCode, string optionalResponseArguments, string responseText)
        {
            CommandTag = commandTag;
            ResponseCode = responseCode;
            OptionalResponseCode = optionalResponseCode;
            OptionalResponseArguments = optionalResponseArguments;
            ResponseText = responseText;
        }

        public string CommandTag { get; }
        internal string ResponseCode { get; }
        internal string OptionalResponseCode { get; }
        internal string OptionalResponseArguments { get; }
        internal string ResponseText { get; }
    }

    public class IMAP_Namespace_Entry
    {
        public IMAP_Namespace_Entry(string name, char delimiter)
        {
            Name = name;
            Delimiter = delimiter;
        }

        internal string Name { get; }
        internal char Delimiter { get; }
    }

    public class IMAP_r_u_Namespace
    {
        public IMAP_r_u_Namespace(IMAP_Namespace_Entry[] personalNamespaces, IMAP_Namespace_Entry[] otherUsersNamespaces, IMAP_Namespace_Entry[] sharedNamespaces)
        {
            PersonalNamespaces = personalNamespaces;
            OtherUsersNamespaces = otherUsersNamespaces;
            SharedNamespaces = sharedNamespaces;
        }

        internal IMAP_Namespace_Entry[] PersonalNamespaces { get; }
        internal IMAP_Namespace_Entry[] OtherUsersNamespaces { get; }
        internal IMAP_Namespace_Entry[] SharedNamespaces { get; }
    }

    public class IMAP_r_u_List
    {
        public IMAP_r_u_List(string folder, char delimiter, string[] attributes)
        {
            Folder = folder;
            Delimiter = delimiter;
            Attributes = attributes;
        }

        internal string Folder { get; }
        internal char Delimiter { get; }
        internal string[] Attributes { get; }
    }

    public class IMAP_r_u_LSub : IMAP_r_u_List
    {
        public IMAP_r_u_LSub(string folder, char delimiter, string[] attributes) : base(folder, delimiter, attributes)
        {
        }
    }

    public class IMAP_Acl_Entry
    {
        public IMAP_Acl_Entry(string identifier, string rights)
        {
            Identifier = identifier;
            Rights = rights;
        }

        internal string Identifier { get; }
        internal string Rights { get; }
    }

    public class IMAP_r_u_Acl
    {
        public IMAP_r_u_Acl(string folderName, IMAP_Acl_Entry[] entries)
        {
            FolderName = folderName;
            Entries = entries;
        }

        internal string FolderName { get; }
        internal IMAP_Acl_Entry[] Entries { get; }
    }

    public class IMAP_r_u_ListRights
    {
        public IMAP_r_u_ListRights(string folder, string identifier, string requiredRights, string optionalRights)
        {
            Folder = folder;
            Identifier = identifier;
            RequiredRights = requiredRights;
            OptionalRights = optionalRights;
        }

        internal string Folder { get; }
        internal string Identifier { get; }
        internal string RequiredRights { get; }
        internal string OptionalRights { get; }
    }

    public class IMAP_r_u_MyRights
    {
        public IMAP_r_u_MyRights(string folder, string rights)
        {
            Folder = folder;
            Rights = rights;
        }

        internal string Folder { get; }
        internal string Rights { get; }
    }

    public class Range_long
    {
        public Range_long(long start, long end)
        {
            Start = start;
            End = end;
        }

        public long Start { get; }
        public long End { get; }
    }

    public class IMAP_t_SeqSet
    {
        public IMAP_t_SeqSet(Range_long[] items)
        {
            Items = items;
        }

        public Range_long[] Items { get; }
    }

    /// <summary>A SEARCH criterion (RFC 3501 6.4.4); the subclasses are its keys.</summary>
    public abstract class IMAP_Search_Key
    {
    }

    /// <summary>Keys that must all match.</summary>
    public class IMAP_Search_Key_Group : IMAP_Search_Key
    {
        public List<IMAP_Search_Key> Keys { get; } = new List<IMAP_Search_Key>();
    }

    public class IMAP_Search_Key_Header : IMAP_Search_Key
    {
        public IMAP_Search_Key_Header(string fieldName, string value)
        {
            FieldName = fieldName;
            Value = value;
        }

        public string FieldName { get; }
        public string Value { get; }
    }

    public class IMAP_Search_Key_Not : IMAP_Search_Key
    {
        public IMAP_Search_Key_Not(IMAP_Search_Key searchKey)
        {
            SearchKey = searchKey;
        }

        public IMAP_Search_Key SearchKey { get; }
    }

    public class IMAP_Search_Key_Or : IMAP_Search_Key
    {
        public IMAP_Search_Key_Or(IMAP_Search_Key searchKey1, IMAP_Search_Key searchKey2)
        {
            SearchKey1 = searchKey1;
            SearchKey2 = searchKey2;
        }

        public IMAP_Search_Key SearchKey1 { get; }
        public IMAP_Search_Key SearchKey2 { get; }
    }

    public class IMAP_Search_Key_All : IMAP_Search_Key { }
    public class IMAP_Search_Key_Answered : IMAP_Search_Key { }
    public class IMAP_Search_Key_Deleted : IMAP_Search_Key { }
    public class IMAP_Search_Key_Draft : IMAP_Search_Key { }
    public class IMAP_Search_Key_Flagged : IMAP_Search_Key { }
    public class IMAP_Search_Key_New : IMAP_Search_Key { }
    public class IMAP_Search_Key_Old : IMAP_Search_Key { }
    public class IMAP_Search_Key_Recent : IMAP_Search_Key { }
    public class IMAP_Search_Key_Seen : IMAP_Search_Key { }
    public class IMAP_Search_Key_Unanswered : IMAP_Search_Key { }
    public class IMAP_Search_Key_Undeleted : IMAP_Search_Key { }
    public class IMAP_Search_Key_Undraft : IMAP_Search_Key { }
    public class IMAP_Search_Key_Unflagged : IMAP_Search_Key { }
    public class IMAP_Search_Key_Unseen : IMAP_Search_Key { }

    /// <summary>A key with a date (BEFORE, ON, SINCE and their SENT forms).</summary>
    public abstract class IMAP_Search_Key_Date : IMAP_Search_Key
    {
        protected IMAP_Search_Key_Date(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; }
    }

    public class IMAP_Search_Key_Before : IMAP_Search_Key_Date { public IMAP_Search_Key_Before(DateTime date) : base(date) { } }
    public class IMAP_Search_Key_On : IMAP_Search_Key_Date { public IMAP_Search_Key_On(DateTime date) : base(date) { } }
    public class IMAP_Search_Key_Since : IMAP_Search_Key_Date { public IMAP_Search_Key_Since(DateTime date) : base(date) { } }
    public class IMAP_Search_Key_SentBefore : IMAP_Search_Key_Date { public IMAP_Search_Key_SentBefore(DateTime date) : base(date) { } }
    public class IMAP_Search_Key_SentOn : IMAP_Search_Key_Date { public IMAP_Search_Key_SentOn(DateTime date) : base(date) { } }
    public class IMAP_Search_Key_SentSince : IMAP_Search_Key_Date { public IMAP_Search_Key_SentSince(DateTime date) : base(date) { } }

    /// <summary>A key with a text (BCC, BODY, CC, FROM, KEYWORD, SUBJECT, TEXT, TO, UNKEYWORD).</summary>
    public abstract class IMAP_Search_Key_Text_Base : IMAP_Search_Key
    {
        protected IMAP_Search_Key_Text_Base(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }

    public class IMAP_Search_Key_Bcc : IMAP_Search_Key_Text_Base { public IMAP_Search_Key_Bcc(string value) : base(value) { } }
    public class IMAP_Search_Key_Body : IMAP_Search_Key_Text_Base { public IMAP_Search_Key_Body(string value) : base(value) { } }
    public class IMAP_Search_Key_Cc : IMAP_Search_Key_Text_Base { public IMAP_Search_Key_Cc(string value) : base(value) { } }
    public class IMAP_Search_Key_From : IMAP_Search_Key_Text_Base { public IMAP_Search_Key_From(string value) : base(value) { } }
    public class IMAP_Search_Key_Keyword : IMAP_Search_Key_Text_Base { public IMAP_Search_Key_Keyword(string value) : base(value) { } }
    public class IMAP_Search_Key_Subject : IMAP_Search_Key_Text_Base { public IMAP_Search_Key_Subject(string value) : base(value) { } }
    public class IMAP_Search_Key_Text : IMAP_Search_Key_Text_Base { public IMAP_Search_Key_Text(string value) : base(value) { } }
    public class IMAP_Search_Key_To : IMAP_Search_Key_Text_Base { public IMAP_Search_Key_To(string value) : base(value) { } }
    public class IMAP_Search_Key_Unkeyword : IMAP_Search_Key_Text_Base { public IMAP_Search_Key_Unkeyword(string value) : base(value) { } }

    public class IMAP_Search_Key_Larger : IMAP_Search_Key
    {
        public IMAP_Search_Key_Larger(long value)
        {
            Value = value;
        }

        public long Value { get; }
    }

    public class IMAP_Search_Key_Smaller : IMAP_Search_Key
    {
        public IMAP_Search_Key_Smaller(long value)
        {
            Value = value;
        }

        public long Value { get; }
    }

    /// <summary>Messages by sequence number.</summary>
    public class IMAP_Search_Key_SeqSet : IMAP_Search_Key
    {
        public IMAP_Search_Key_SeqSet(IMAP_t_SeqSet value)
        {
            Value = value;
        }

        public IMAP_t_SeqSet Value { get; }
    }

    /// <summary>Messages by UID.</summary>
    public class IMAP_Search_Key_Uid : IMAP_Search_Key
    {
        public IMAP_Search_Key_Uid(IMAP_t_SeqSet value)
        {
            Value = value;
        }

        public IMAP_t_SeqSet Value { get; }
    }
}
