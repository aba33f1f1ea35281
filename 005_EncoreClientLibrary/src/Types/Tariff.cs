/*
 * Models a billing tariff whose rate, increment, minimum-charge and modem settings are stored in a
 * SettingsStore under string keys, with typed properties reading and writing those keys.
 * CalculateCost picks a time, byte or bit method from AirtimeRateUnit. Each method converts the
 * minimum charge and the increment into its own unit through the private conversion properties,
 * rounds usage up to whole increments and multiplies by the rate. Three UniqueID constants mark
 * the tariffs that DefaultTariff reports as true.
 */
using EncoreClientLibrary.Classes;
using System;
using System.Data;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public class Tariff
    {
        public const string MINIM_GUID = "935ACC15-DCDE-40C6-8362-146FAC46B380";
        public const string FBBENTRY_GUID = "B0A5ECB0-2E39-4278-8A73-5A483F9B9278";
        public const string FBBSTANDARD_GUID = "BD870ABC-E1C1-4751-8752-3F8010771A8E";

        #region "Constants"
        // Modem rates
        private const int MODEM_RATE_DEFAULT = 1;
        /// <summary>
        /// ModemRate applies these bounds on both read and write, so any value outside 1 to 200 is
        /// read back, or saved, as 1.
        /// </summary>
        private const int MODEM_RATE_MIN = 1;
        private const int MODEM_RATE_MAX = 200;
        #endregion

        #region "Tariff Fields"
        // Fields
        [DataMember]
        public int IDTariff { get; set; }
        [DataMember]
        public int IDMailbox { get; set; }
        [DataMember]
        public string UniqueID { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public SettingsStore TariffSettings { get; set; }
        #endregion

        #region "Construction"
        /// <summary>
        /// Each new tariff gets a fresh random UniqueID and an empty settings store, so a
        /// default-constructed tariff never counts as DefaultTariff.
        /// </summary>
        public Tariff()
        {
            IDTariff = 0;
            IDMailbox = 0;
            UniqueID = Guid.NewGuid().ToString();
            Description = string.Empty;
            TariffSettings = new SettingsStore();
        }
        public Tariff(int idMailbox, string uniqueID, string description, SettingsStore tariffSettings)
            : this()
        {
            IDMailbox = idMailbox;
            UniqueID = uniqueID;
            Description = description;
            TariffSettings = tariffSettings;
        }

        /// <summary>
        /// Settings are not read from the row, so TariffSettings stays the empty store created by
        /// this().
        /// </summary>
        public Tariff(DataRow drData) : this()
        {
            IDTariff = Convert.ToInt32(drData["IDTariff"]);
            IDMailbox = Convert.ToInt32(drData["IDMailbox"]);
            UniqueID = Convert.ToString(drData["UniqueID"]);
            Description = Convert.ToString(drData["Description"]);
        }
        
        /// <summary>
        /// IDTariff and UniqueID are not copied: the copy keeps 0 and the fresh GUID from this(),
        /// so copying a built-in tariff gives one whose DefaultTariff is false.
        /// </summary>
        public Tariff(Tariff tTariff)
            : this()
        {
            IDMailbox = tTariff.IDMailbox;
            Description = tTariff.Description;
            TariffSettings = new SettingsStore(tTariff.TariffSettings);
        }
        #endregion

        #region "Display value as string"
        public override string ToString()
        {
            return Description;
        }
        #endregion

        #region "Properties"
        public bool DefaultTariff
        {
            get
            {
                bool bDefault = false;
                // A plain string == comparison, which is ordinal and case-sensitive, so a
                // lower-case form of a constant would not match.
                if (UniqueID == MINIM_GUID || UniqueID == FBBENTRY_GUID || UniqueID == FBBSTANDARD_GUID)
                {
                    bDefault = true;
                }
                return bDefault;
            }
        }
        public decimal AirtimeRateValue
        {
            get { return TariffSettings.GetDecimal("AirtimeRateValue"); }
            set { TariffSettings.SetValue("AirtimeRateValue", value); }
        }

        public AirtimeUnit AirtimeRateUnit
        {
            // Passes MegaByte as the fallback argument to GetEnum.
            get { return (AirtimeUnit)TariffSettings.GetEnum("AirtimeRateUnit", typeof(AirtimeUnit), AirtimeUnit.MegaByte); }
            set { TariffSettings.SetValue("AirtimeRateUnit", (Enum)value); }
        }

        /// <summary>
        /// Zero becomes 1 on both read and write because the cost methods divide by the increment,
        /// so a stored 0 acts as an increment of 1 unit.
        /// </summary>
        public decimal AirtimeIncrementValue
        {
            get
            {
                decimal dIncrementValue = TariffSettings.GetDecimal("AirtimeIncrementValue");
                if (dIncrementValue == 0)
                    dIncrementValue = 1;
                return dIncrementValue;
            }
            set
            {
                if (value == 0)
                    value = 1;
                TariffSettings.SetValue("AirtimeIncrementValue", value);
            }
        }

        public AirtimeIncrement AirtimeIncrementUnit
        {
            get { return (AirtimeIncrement)TariffSettings.GetEnum("AirtimeIncrementUnit", typeof(AirtimeIncrement), AirtimeIncrement.KiloBytes); }
            set { TariffSettings.SetValue("AirtimeIncrementUnit", (Enum)value); }
        }

        public decimal MinimumChargeValue
        {
            get { return TariffSettings.GetDecimal("MinimumChargeValue"); }
            set { TariffSettings.SetValue("MinimumChargeValue", value); }
        }

        public AirtimeIncrement MinimumChargeUnit
        {
            get { return (AirtimeIncrement)TariffSettings.GetEnum("MinimumChargeUnit", typeof(AirtimeIncrement), AirtimeIncrement.KiloBytes); }
            set { TariffSettings.SetValue("MinimumChargeUnit", (Enum)value); }
        }

        // Message Handling
        public int ModemSynchronisation
        {
            get
            {
                return TariffSettings.GetInt32("ModemSynchronisation");
            }
            set
            {
                TariffSettings.SetValue("ModemSynchronisation", value);
            }
        }

        // IPOverhead on v3
        public int IPOverhead
        {
            get
            {
                // Passes 15 as the fallback. The byte and bit cost methods add this value as a
                // percentage to the transferred byte count.
                return TariffSettings.GetInt32("IPOverhead", 15);
            }
            set
            {
                TariffSettings.SetValue("IPOverhead", value);
            }
        }

        public decimal ModemRate
        {
            get
            {
                decimal dModemRate = TariffSettings.GetDecimal("ModemRate");
                // Example: a stored 0 or 250 reads back as 1, while 64 is returned unchanged.
                if (dModemRate < MODEM_RATE_MIN || dModemRate > MODEM_RATE_MAX) dModemRate = MODEM_RATE_DEFAULT;
                return dModemRate;
            }
            set
            {
                decimal dModemRate = value;
                if (dModemRate < MODEM_RATE_MIN || dModemRate > MODEM_RATE_MAX) dModemRate = MODEM_RATE_DEFAULT;
                TariffSettings.SetValue("ModemRate", dModemRate);
            }
        }

        /// <summary>
        /// Only Minutes is converted, by multiplying by 60; every other unit is returned as it
        /// stands.
        /// </summary>
        private decimal MinimumChargeValueSeconds
        {
            get
            {
                decimal dConvert = MinimumChargeValue;
                if (MinimumChargeUnit == AirtimeIncrement.Minutes)
                {
                    dConvert = dConvert * 60;
                }
                return dConvert;
            }
        }
        private decimal AirtimeIncrementValueSeconds
        {
            get
            {
                decimal dConvert = AirtimeIncrementValue;
                if (AirtimeIncrementUnit == AirtimeIncrement.Minutes)
                {
                    dConvert = dConvert * 60;
                }
                return dConvert;
            }
        }
        /// <summary>
        /// Divides a per-minute rate by 60 to get a per-second rate, so 0.60 per minute becomes
        /// 0.01 per second.
        /// </summary>
        private decimal AirtimeRateValueSeconds
        {
            get
            {
                decimal dConvert = AirtimeRateValue;
                if (AirtimeRateUnit == AirtimeUnit.Minute)
                {
                    dConvert = dConvert / 60;
                }
                return dConvert;
            }
        }
        /// <summary>
        /// KiloBytes multiply by 1024 and MegaBytes by 1,048,576. Every other unit passes through
        /// unchanged.
        /// </summary>
        private decimal MinimumChargeValueBytes
        {
            get
            {
                decimal dConvert = MinimumChargeValue;
                if (MinimumChargeUnit == AirtimeIncrement.KiloBytes)
                {
                    dConvert = dConvert * 1024;
                }
                else if (MinimumChargeUnit == AirtimeIncrement.MegaBytes)
                {
                    dConvert = dConvert * 1024 * 1024;
                }
                return dConvert;
            }
        }
        private decimal AirtimeIncrementValueBytes
        {
            get
            {
                decimal dConvert = AirtimeIncrementValue;
                if (AirtimeIncrementUnit == AirtimeIncrement.KiloBytes)
                {
                    dConvert = dConvert * 1024;
                }
                else if (AirtimeIncrementUnit == AirtimeIncrement.MegaBytes)
                {
                    dConvert = dConvert * 1024 * 1024;
                }
                return dConvert;
            }
        }
        /// <summary>
        /// Only MegaBits is scaled, by 1024 * 1000 = 1,024,000; every other unit is treated as a
        /// count of bits already.
        /// </summary>
        private decimal MinimumChargeValueBits
        {
            get
            {
                decimal dConvert = MinimumChargeValue;
                if (MinimumChargeUnit == AirtimeIncrement.MegaBits)
                {
                    dConvert = dConvert * 1024 * 1000;
                }
                return dConvert;
            }
        }
        
        private decimal AirtimeIncrementValueBits
        {
            get
            {
                decimal dConvert = AirtimeIncrementValue;
                if (AirtimeIncrementUnit == AirtimeIncrement.MegaBits)
                {
                    dConvert = dConvert * 1024 * 1000;
                }
                return dConvert;
            }
        }
        #endregion

        #region "Cost Calculations"
        /// <summary>
        /// Returns 0 for any AirtimeRateUnit value the switch does not list.
        /// </summary>
        public decimal CalculateCost(UInt64 ulBytes)
        {
            decimal dCost = 0;
            switch (AirtimeRateUnit)
            {
                case AirtimeUnit.Second:
                case AirtimeUnit.Minute:
                    // Time Calculations
                    dCost = CalculateCostTime(ulBytes);
                    break;
                case AirtimeUnit.KiloByte:
                case AirtimeUnit.MegaByte:
                    // Bytes
                    dCost = CalculateCostBytes(ulBytes);
                    break;
                case AirtimeUnit.MegaBit:
                    // Bits
                    dCost = CalculateCostBits(ulBytes);
                    break;
            }
            return dCost;
        }
        private decimal CalculateCostTime(UInt64 ulBytes)
        {
            decimal dMinimumCharge = MinimumChargeValueSeconds;
            decimal dIncrement = AirtimeIncrementValueSeconds;
            decimal dModemRate = 1;
            if (ModemRate >= 1) dModemRate = ModemRate;
            // Scales the modem rate so that multiplying it by a number of seconds gives a byte
            // threshold to compare with ulBytes.
            decimal dRate = (dModemRate * 1024) / 60;
            decimal dMinCharge = dRate * dMinimumCharge;
            decimal dIncrementCharge = dRate * dIncrement;
            // When usage does not exceed the minimum-charge threshold, exactly one increment is
            // charged.
            decimal dCharge = 1;
            if (dMinCharge < ulBytes) dCharge = ulBytes / dIncrementCharge;
            // ModemSynchronisation is divided by the increment's seconds and added as extra
            // increments before the total is rounded up.
            decimal dSyncCharge = ModemSynchronisation / dIncrement;
            dCharge = dCharge + dSyncCharge;
            dCharge = Math.Ceiling(dCharge);
            // Example: ModemRate 60, minimum 60 s, increment 30 s, sync 0, rate 0.01 per second
            // and 102400 bytes give dRate 1024 and 102400 / 30720 = 3.33 increments. That rounds
            // up to 4, so the cost is 0.01 * 30 * 4 = 1.20.
            return (AirtimeRateValueSeconds * dIncrement * dCharge);
        }
        private decimal CalculateCostBytes(UInt64 ulBytes)
        {
            // The overhead is added as a percentage with integer division: 1000 bytes at 15 gives
            // 1000 + 15000 / 100 = 1150.
            decimal bytes = ulBytes + (ulong)((long)ulBytes * IPOverhead) / 100;
            decimal dMinimumCharge = MinimumChargeValueBytes;
            // Usage below the minimum charge is billed as the minimum.
            if (bytes < dMinimumCharge)
            {
                bytes = dMinimumCharge;
            }
            decimal increment = AirtimeIncrementValueBytes;
            // Example: 1150 bytes with a 1024-byte increment rounds up to 2 increments.
            decimal increments = Math.Ceiling(bytes / increment);
            decimal dDivider = 1024;
            if(AirtimeRateUnit == AirtimeUnit.MegaByte)
            {
                dDivider = dDivider * 1024;
            }
            // Price of one increment is its size in kB (or MB for MegaByte rates) times the rate.
            // Example: a 1024-byte increment at 0.05 per kB costs 0.05, so 2 increments cost 0.10.
            decimal dIncrement = (increment / dDivider) * AirtimeRateValue;
            decimal dCost = increments * dIncrement;
            return dCost;
        }
        private decimal CalculateCostBits(UInt64 ulBytes)
        {
            // The overhead is added in bytes before converting to bits, so 1000 bytes at 15 gives
            // 1150 * 8 = 9200 bits.
            decimal bytes = (ulBytes + (ulong)((long)ulBytes * IPOverhead) / 100) * 8;
            decimal dMinimumCharge = MinimumChargeValueBits;
            if (bytes < dMinimumCharge)
            {
                bytes = dMinimumCharge;
            }
            decimal increment = AirtimeIncrementValueBits;
            decimal increments = Math.Ceiling(bytes / increment);
            // CalculateCost only calls this method for MegaBit rates, so from there the divider is
            // always 1,024,000. Example: a 1-megabit increment against 9200 bits is one increment,
            // costing the rate once.
            decimal dDivider = (AirtimeRateUnit == AirtimeUnit.MegaBit ? 1024 * 1000 : 1);
            decimal dIncrement = (increment / dDivider) * AirtimeRateValue;
            decimal dCost = increments * dIncrement;
            return dCost;
        }
        #endregion

    }
}
