/*
 * A typed list of UserData with LINQ lookups by username, by IDUserData and by LegacyPOP3Service.
 * Each lookup returns the first match, or null when nothing matches.
 */
using EncoreClientLibrary.Classes;
using System.Linq;

namespace EncoreClientLibrary.Types
{
    public class UserDataList : EncoreListT<UserData>
    {
        #region Constructors

        public UserDataList(UserData[] userDataArr)
            : base(userDataArr)
        {
        }

        public UserDataList()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Return a user data object with a specified username - return null if no one matches
        /// </summary>
        public UserData FindByUsername(string strUsername)
        {
            // String == is ordinal and case-sensitive, so "Bob" does not find "bob".
            return this.Where(udSearch => udSearch.UserName == strUsername).FirstOrDefault();
        }

        protected override UserData FindByID(UserData findObject)
        {
            // Matches on IDUserData, so a different instance carrying the same ID is still found.
            return this.Where(udSearch => udSearch.IDUserData == findObject.IDUserData).FirstOrDefault();
        }

        public UserData FindByPOP3Service(POP3Service pop3Service)
        {
            // This == is reference equality unless POP3Service overloads the operator.
            return this.Where(enoad => enoad.LegacyPOP3Service == pop3Service).FirstOrDefault();
        }

        #endregion
    }
}
