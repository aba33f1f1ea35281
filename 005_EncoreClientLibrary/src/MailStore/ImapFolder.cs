/*
 * Holds an IMAP folder's name and attribute strings as given to its constructor, and exposes both
 * read-only.
 */
namespace EncoreClientLibrary.MailStore
{
    public class ImapFolder
    {
        string mFolderName;
        string[] mAttributes;
        public ImapFolder( string folderName, string[] attributes)
        {
            mFolderName = folderName;
            mAttributes = attributes;
        }
        public string FolderName { get { return mFolderName; } }
        public string[] Attributes { get { return mAttributes; } }
    }
}
