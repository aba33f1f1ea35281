/*
 * A collection of connection settings, adding lookups by category and by ConnectionName on top of
 * EncoreListT.
 */
using EncoreClientLibrary.Classes;
using System.Linq;

namespace EncoreClientLibrary.Settings
{
    public class BaseSettingsList : EncoreListT<BaseSettings>
    {
        #region Constructors

        public BaseSettingsList(BaseSettings[] baseSettingsArray) 
            : base(baseSettingsArray)
        {
        }

        public BaseSettingsList() 
            : base()
        {
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Filters into a new list on each call. When no entry has the category, an empty list
        /// comes back, not null.
        /// </summary>
        public BaseSettingsList this[TerminalCategoryEnum eCategory]
        {
            get { return new BaseSettingsList(this.Where(eSearch => eSearch.Category == eCategory).ToArray()); }
        }

        public BaseSettings FindByName(string strName)
        {
            return this.Where(bpSearch => bpSearch.ConnectionName == strName).FirstOrDefault();
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Identity is ConnectionName, which defaults to TerminalType, so two unnamed entries of
        /// the same type match each other.
        /// </summary>
        protected override BaseSettings FindByID(BaseSettings findObject)
        {
            return this.Where(bpSearch => bpSearch.ConnectionName == findObject.ConnectionName).FirstOrDefault();
        }

        #endregion Protected Methods
    }
}
