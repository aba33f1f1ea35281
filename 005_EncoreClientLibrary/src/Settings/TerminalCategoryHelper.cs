/*
 * Pairs a terminal category with its display string for binding and serialization, and offers two
 * static tests that group categories. BaseSettings.TerminalCategories creates one per category,
 * and ToString returns the display string so that list controls show it.
 */
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Settings
{
    [DataContract]
    public class TerminalCategoryHelper
    {
        #region Public Properties

        /// <summary>
        /// DataMember on auto-properties with private setters lets the data-contract serializer
        /// fill them, while other code sees them as read-only.
        /// </summary>
        [DataMember]
        public TerminalCategoryEnum Category
        {
            get;
            private set;
        }

        [DataMember]
        public string CategoryString
        {
            get;
            private set;
        }

        #endregion Public Properties

        #region Constructors

        public TerminalCategoryHelper(TerminalCategoryEnum eCategory, string strCategory)
        {
            this.Category = eCategory;
            this.CategoryString = strCategory;
        }

        #endregion Constructors

        #region Public Methods

        public override string ToString()
        {
            return this.CategoryString;
        }

        /// <summary>
        /// True for the eight Serial-prefixed cases listed. Any other value, including undeclared
        /// ones, gives false.
        /// </summary>
        public static bool IsSerial(TerminalCategoryEnum eTerminal)
        {
            bool bIsSerial = false;
            switch(eTerminal)
            {
                case(TerminalCategoryEnum.SerialInmarsatB):
                case(TerminalCategoryEnum.SerialInmarsatM):
                case(TerminalCategoryEnum.SerialInmarsatMiniM):
                case(TerminalCategoryEnum.SerialInmarsatFleet):
                case(TerminalCategoryEnum.SerialMobileGSM):
                case(TerminalCategoryEnum.SerialIridium):
                case(TerminalCategoryEnum.SerialISDNHDLC):
                case (TerminalCategoryEnum.SerialGeneric):
                    bIsSerial = true;
                    break;
            }
            return bIsSerial;
        }

        /// <summary>
        /// True only for the first four cases of IsSerial, so every category that passes this test
        /// also passes IsSerial.
        /// </summary>
        public static bool IsInmarsat(TerminalCategoryEnum eTerminal)
        {
            bool bIsInmarsat = false;
            switch (eTerminal)
            {
                case (TerminalCategoryEnum.SerialInmarsatB):
                case (TerminalCategoryEnum.SerialInmarsatM):
                case (TerminalCategoryEnum.SerialInmarsatMiniM):
                case (TerminalCategoryEnum.SerialInmarsatFleet):
                    bIsInmarsat = true;
                    break;
            }
            return bIsInmarsat;
        }

        #endregion Public Methods
    }
}
