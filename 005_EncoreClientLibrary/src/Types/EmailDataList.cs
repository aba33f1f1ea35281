/*
 * Lists EmailData items and matches them by IDEmailData for the EncoreListT FindByID override,
 * with extra lookups by numeric ID and by address.
 */
#region Using Directives

using EncoreClientLibrary.Classes;
using System;
using System.Linq;

#endregion

namespace EncoreClientLibrary.Types
{
    public class EmailDataList : EncoreListT<EmailData>
    {
        #region Properties

        public EmailData this[UserData udData]
        {
            get
            {
                return null;
            }
        }


        #endregion

        #region Constructors

        public EmailDataList(EmailData[] emailDataList)
            : base(emailDataList)
        {
        }

        public EmailDataList()
        {
        }
        #endregion

        #region "Lists"

        public EmailData FindByIDEmailData(Int32 iIDEmailData)
        {
            // Returns the first item with this ID, or null when none matches.
            return (from edSearch in this where edSearch.IDEmailData == iIDEmailData select edSearch).FirstOrDefault();
        }

        #endregion

        #region EncoreListT implementation

        protected override EmailData FindByID(EmailData findObject)
        {
            return (from edSearch in this where edSearch.IDEmailData == findObject.IDEmailData select edSearch).FirstOrDefault();
        }

        public EmailData FindByEmail(String strEmail)
        {
            return (from edSearch in this where edSearch.Email.ToLower() == strEmail.ToLower() select edSearch).FirstOrDefault();
        }

        #endregion

    }
}
