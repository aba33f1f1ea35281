/*
 * Represents a named policy whose individual settings live in a SettingsStore keyed by setting
 * name, with a list type that finds policies by IDPolicy. Each typed setting property reads its
 * key from PolicySettings with a built-in fallback and writes back through SetValue. The store,
 * not the properties, therefore holds the state and must be non-null before any setting is
 * touched. A policy comes from the default constructor with a fresh Guid, from a DataRow that
 * supplies only id, unique id and name, or from a copy constructor that replays every typed
 * setting into a new store. A static list of fixed identifiers backs the ExamplePolicy check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EncoreClientLibrary.Classes;
using System.Runtime.Serialization;
using System.Data;
using EncoreUtils;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// Both lookups scan the list linearly, and when ids are duplicated the first policy in list
    /// order wins.
    /// </summary>
    public class PolicyList : EncoreListT<Policy>
    {
        /// <param name="policyArr"></param>
        public PolicyList(Policy[] policyArr) : base(policyArr)
        {
        }

        public PolicyList() : base()
        {
        }

        /// <param name="findObject"></param>
        /// <returns></returns>
        protected override Policy FindByID(Policy findObject)
        {
            Policy policyFind = null;

            // Compares only IDPolicy, so two policies with the same id but different names or
            // settings match each other.
            policyFind = (from udSearch in this
                          where udSearch.IDPolicy == findObject.IDPolicy
                          select udSearch).FirstOrDefault();

            return policyFind;
        }

        /// <summary>
        /// Find a policy by id
        /// </summary>
        /// <param name="iIDPolicy"></param>
        /// <returns></returns>
        public Policy FindByID(int iIDPolicy)
        {
            Policy pFind = null;
            // Returns null when no policy has that id, so the result needs checking before use.
            pFind = (from pSearch in this
                     where pSearch.IDPolicy == iIDPolicy
                     select pSearch).FirstOrDefault();
            return pFind;
        }
    }

    [DataContract]
    public class Policy
    {
        #region Member Variables

        /// <summary>
        /// The key name is kept in one constant so the AllowOverriding getter and setter cannot
        /// drift apart.
        /// </summary>
        private const string _allowOverriding = "AllowOverriding";

        /// <summary>
        /// Filled once by the static constructor and afterwards only read, by ExamplePolicy.
        /// </summary>
        private static List<string> _example;
        /// <summary>
        /// A fixed identifier placed in _example; ExamplePolicy matches strings against it ignoring
        /// case.
        /// </summary>
        private const string MASTER = "88C1D98A-3C54-4EF4-852F-DEE078E2D172";
        private const string OFFICER = "55FC5ADB-8CE3-4643-941E-17163B968C53";
        private const string CREW = "D0EC8A91-E703-4626-A367-86878CBC011F";

        #endregion Member Variables

        #region Properties

        #region Generic Properties

        /// <summary>
        /// Left at 0 by the default and copy constructors; only the row constructor assigns it.
        /// </summary>
        [DataMember]
        public int IDPolicy { get; set; }

        /// <summary>
        /// The default constructor generates a new Guid, so every instance has one even when the
        /// row value cannot be parsed.
        /// </summary>
        [DataMember]
        public Guid UniqueID { get; set; }

        [DataMember]
        public string PolicyName { get; set; }

        /// <summary>
        /// Backing store for all the typed setting properties below. Those properties are not data
        /// members, so a serialized policy carries its settings through this member alone.
        /// </summary>
        [DataMember]
        public SettingsStore PolicySettings { get; set; }
        #endregion Generic Properties

        #region Specific Policy Settings

        /// <summary>
        /// Remote communications allowed flag gor policy settings
        /// </summary>
        public bool RemoteCommsAllowed
        {
            get
            {
                // The key name matches the property name, and true is passed as the fallback, so
                // remote communications read as allowed unless false is stored.
                return PolicySettings.GetBool("RemoteCommsAllowed", true);
            }

            set
            {
                // Writes straight through to PolicySettings; no field on the policy keeps a copy.
                PolicySettings.SetValue("RemoteCommsAllowed", value);
            }
        }

        /// <summary>
        /// Message Preview Allowed flag for policy settings
        /// </summary>
        public bool MessagePreviewAllowed
        {
            get
            {
                return PolicySettings.GetBool("MessagePreviewAllowed", true);
            }

            set
            {
                PolicySettings.SetValue("MessagePreviewAllowed", value);
            }
        }

        /// <summary>
        /// Configuration allowed flag for policy settings
        /// </summary>
        public bool ConfigurationAllowed
        {
            get
            {
                return PolicySettings.GetBool("ConfigurationAllowed", true);
            }

            set
            {
                PolicySettings.SetValue("ConfigurationAllowed", value);
            }
        }

        /// <summary>
        /// Outbound message list allowed flag for policy settings
        /// </summary>
        public bool OutboundMessageListAllowed
        {
            get
            {
                // The outbound list and outbound content permissions are separate keys that both
                // fall back to true, so one can be denied while the other stays allowed.
                return PolicySettings.GetBool("OutboundMessageListAllowed", true);
            }

            set
            {
                PolicySettings.SetValue("OutboundMessageListAllowed", value);
            }
        }

        /// <summary>
        /// Outbound message content allowed flag for policy settings
        /// </summary>
        public bool OutboundMessageContentAllowed
        {
            get
            {
                return PolicySettings.GetBool("OutboundMessageContentAllowed", true);
            }

            set
            {
                PolicySettings.SetValue("OutboundMessageContentAllowed", value);
            }
        }

        /// <summary>
        /// Request delivery receipt flag for policy settings.
        /// </summary>
        public bool RequestDeliveryReceipt
        {
            get
            {
                // Unlike the permission flags above, which fall back to true, this flag falls back
                // to false.
                return PolicySettings.GetBool("RequestDeliveryReceipt", false);
            }
            set
            {
                PolicySettings.SetValue("RequestDeliveryReceipt", value);
            }
        }


        /// <summary>
        /// Request read receipt flag for policy settings
        /// </summary>
        public bool RequestReadReceipt
        {
            get
            {
                return PolicySettings.GetBool("RequestReadReceipt", false);
            }
            set
            {
                PolicySettings.SetValue("RequestReadReceipt", value);
            }
        }

        /// <summary>
        /// External email allowed flag for policy settings
        /// </summary>
        public bool ExternalEmailAllowed
        {
            get
            {
                // Falls back to true, so external email reads as allowed unless false is stored.
                return PolicySettings.GetBool("ExternalEmailAllowed", true);
            }

            set
            {
                PolicySettings.SetValue("ExternalEmailAllowed", value);
            }
        }

        /// <summary>
        /// Limit email size flag for policy settings
        /// </summary>
        public bool LimitEmailSize
        {
            get
            {
                return PolicySettings.GetBool("LimitEmailSize", false);
            }

            set
            {
                PolicySettings.SetValue("LimitEmailSize", value);
            }
        }

        /// <summary>
        /// Limit email size value for policy settings
        /// </summary>
        public int LimitEmailSizeValue
        {
            get
            {
                // The flag and its value are separate keys. With nothing stored, LimitEmailSize
                // reads false while LimitEmailSizeValue still reads 100, so a value on its own
                // does not mean a limit is on.
                return PolicySettings.GetInt32("LimitEmailSizeValue", 100);
            }

            set
            {
                PolicySettings.SetValue("LimitEmailSizeValue", value);
            }
        }

        /// <summary>
        /// Allow attachments flag for policy settings
        /// </summary>
        public bool AllowAttachments
        {
            get
            {
                // Attachments are allowed by default, while the size-limit flags below fall back
                // to false.
                return PolicySettings.GetBool("AllowAttachments", true);
            }

            set
            {
                PolicySettings.SetValue("AllowAttachments", value);
            }
        }

        /// <summary>
        /// Limit attachment size flag for policy settings
        /// </summary>
        public bool LimitAttachmentSize
        {
            get
            {
                return PolicySettings.GetBool("LimitAttachmentSize", false);
            }

            set
            {
                PolicySettings.SetValue("LimitAttachmentSize", value);
            }
        }

        /// <summary>
        /// Limit attachment size value for policy settings
        /// </summary>
        public int LimitAttachmentSizeValue
        {
            get
            {
                // The fallbacks differ by scope: 200 for a single attachment, 400 for all
                // attachments together, and 100 for the whole email.
                return PolicySettings.GetInt32("LimitAttachmentSizeValue", 200);
            }

            set
            {
                PolicySettings.SetValue("LimitAttachmentSizeValue", value);
            }
        }

        /// <summary>
        /// Limit total attachments size flag for policy settings
        /// </summary>
        public bool LimitTotalAttachmentsSize
        {
            get
            {
                return PolicySettings.GetBool("LimitTotalAttachmentsSize", false);
            }

            set
            {
                PolicySettings.SetValue("LimitTotalAttachmentsSize", value);
            }
        }

        /// <summary>
        /// Limit total attachments size value for policy settings
        /// </summary>
        public int LimitTotalAttachmentsSizeValue
        {
            get
            {
                return PolicySettings.GetInt32("LimitTotalAttachmentsSizeValue", 400);
            }

            set
            {
                PolicySettings.SetValue("LimitTotalAttachmentsSizeValue", value);
            }
        }

        /// <summary>
        /// Auto copy outbound flag for policy settings
        /// </summary>
        public bool AutoCopyOutbound
        {
            get
            {
                // The auto-copy flags fall back to false and their addresses are separate keys, so
                // an address can be stored while copying stays off.
                return PolicySettings.GetBool("AutoCopyOutbound", false);
            }

            set
            {
                PolicySettings.SetValue("AutoCopyOutbound", value);
            }
        }

        /// <summary>
        /// Auto copy outbound address for policy settings
        /// </summary>
        public string AutoCopyOutboundAddress
        {
            get
            {
                // No fallback is passed here, so SettingsStore.GetString decides what an unset
                // address returns.
                return PolicySettings.GetString("AutoCopyOutboundAddress");
            }

            set
            {
                PolicySettings.SetValue("AutoCopyOutboundAddress", value);
            }
        }

        /// <summary>
        /// Auto copy inbound flag for policy settings
        /// </summary>
        public bool AutoCopyInbound
        {
            get
            {
                return PolicySettings.GetBool("AutoCopyInbound", false);
            }

            set
            {
                PolicySettings.SetValue("AutoCopyInbound", value);
            }
        }

        /// <summary>
        /// Auto copy inbound address for policy settings
        /// </summary>
        public string AutoCopyInboundAddress
        {
            get
            {
                return PolicySettings.GetString("AutoCopyInboundAddress");
            }

            set
            {
                PolicySettings.SetValue("AutoCopyInboundAddress", value);
            }
        }

        /// <summary>
        /// Approve auto hold flag for policy settings
        /// </summary>
        public bool ApproveAutoHold
        {
            get
            {
                return PolicySettings.GetBool("ApproveAutoHold", false);
            }

            set
            {
                PolicySettings.SetValue("ApproveAutoHold", value);
            }
        }

        /// <summary>
        /// Archive policy flag for policy settings
        /// </summary>
        public int ArchivePolicy
        {
            get
            {
                // Falls back to 0, while ArchiveAfter and PurgeAfter below both fall back to 94.
                return PolicySettings.GetInt32("ArchivePolicy", 0);
            }

            set
            {
                PolicySettings.SetValue("ArchivePolicy", value);
            }
        }

        /// <summary>
        /// Archive after flag for policy settings
        /// </summary>
        public int ArchiveAfter
        {
            get
            {
                return PolicySettings.GetInt32("ArchiveAfter", 94);
            }

            set
            {
                PolicySettings.SetValue("ArchiveAfter", value);
            }
        }

        /// <summary>
        /// Purge after flag for policy settings
        /// </summary>
        public int PurgeAfter
        {
            get
            {
                return PolicySettings.GetInt32("PurgeAfter", 94);
            }

            set
            {
                PolicySettings.SetValue("PurgeAfter", value);
            }
        }

        /// <summary>
        /// Enable quota flag for policy settings
        /// </summary>
        public bool EnableQuota
        {
            get
            {
                // Quota is off by default, yet QuotaLimit, the quota values and QuotaPeriod still
                // return their own fallbacks whatever this flag holds.
                return PolicySettings.GetBool("EnableQuota", false);
            }

            set
            {
                PolicySettings.SetValue("EnableQuota", value);
            }
        }

        /// <summary>
        /// Allow overriding flag for policy settings
        /// </summary>
        public bool AllowOverriding
        {
            get
            {
                // Reads through the _allowOverriding constant rather than a literal, with true as
                // the fallback.
                return PolicySettings.GetBool(_allowOverriding, true);
            }

            set
            {
                PolicySettings.SetValue(_allowOverriding, value);
            }
        }

        /// <summary>
        /// Quota limit flag for policy settings
        /// </summary>
        public QuotaLimitType QuotaLimit
        {
            get
            {
                // This value is returned when GetEnum yields null, and a non-null result replaces
                // it.
                QuotaLimitType limit = QuotaLimitType.Messages;

                Enum theEnum = PolicySettings.GetEnum("QuotaLimit", typeof(QuotaLimitType));

                if (theEnum != null)
                {
                    // The cast unboxes the result and throws InvalidCastException if GetEnum
                    // returns a value of any other enum type.
                    limit = (QuotaLimitType)theEnum;
                }

                return limit;
            }

            set
            {
                // Stores the enum value itself, which the getter reads back through GetEnum under
                // the same key.
                PolicySettings.SetValue("QuotaLimit", value);
            }
        }

        /// <summary>
        /// Quota messages value for policy settings
        /// </summary>
        public int QuotaMessagesValue
        {
            get
            {
                return PolicySettings.GetInt32("QuotaMessagesValue", 100);
            }

            set
            {
                PolicySettings.SetValue("QuotaMessagesValue", value);
            }
        }

        /// <summary>
        /// Quota size value for policy settings
        /// </summary>
        public int QuotaSizeValue
        {
            get
            {
                // Falls back to 10. It is kept under its own key, so setting QuotaLimit never
                // changes it.
                return PolicySettings.GetInt32("QuotaSizeValue", 10);
            }

            set
            {
                PolicySettings.SetValue("QuotaSizeValue", value);
            }
        }

        /// <summary>
        /// Quota period flag for policy settings
        /// </summary>
        public QuotaPeriodType QuotaPeriod
        {
            get
            {
                // Weekly is returned when GetEnum yields null, mirroring the Messages fallback of
                // QuotaLimit.
                QuotaPeriodType period = QuotaPeriodType.Weekly;

                Enum theEnum = PolicySettings.GetEnum("QuotaPeriod", typeof(QuotaPeriodType));

                if (theEnum != null)
                {
                    period = (QuotaPeriodType)theEnum;
                }

                return period;
            }

            set
            {
                PolicySettings.SetValue("QuotaPeriod", value);
            }
        }

        /// <summary>
        /// Send daily quota usage flag for policy settings
        /// </summary>
        public bool SendDailyQuotaUsage
        {
            get
            {
                // Falls back to true even though EnableQuota falls back to false.
                return PolicySettings.GetBool("SendDailyQuotaUsage", true);
            }

            set
            {
                PolicySettings.SetValue("SendDailyQuotaUsage", value);
            }
        }
       
        #endregion Specific Policy Settings

        #endregion Properties

        #region Constructors
       
        static Policy()
        {
            // Runs once, before Policy is first used, so _example is populated before
            // ExamplePolicy can read it.
            _example = new List<string>();
            _example.Add(MASTER);
            _example.Add(OFFICER);
            _example.Add(CREW);
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public Policy()
        {
            IDPolicy = 0;
            // Each new instance gets its own Guid; the row constructor may replace it, but the
            // copy constructor does not.
            UniqueID = Guid.NewGuid();
            PolicyName = String.Empty;
            // Created here because every setting property dereferences PolicySettings and would
            // throw on null.
            PolicySettings = new SettingsStore();
        }

        /// <summary>
        /// Constructor from a policy row
        /// </summary>
        /// <param name="drData"></param>
        public Policy(DataRow drData) : this()
        {
            // IDPolicy is read outside the try, so a missing or DBNull id still throws. The row
            // supplies only id, unique id and name, and PolicySettings stays the new store made by
            // this().
            IDPolicy = Convert.ToInt32(drData["IDPolicy"]);
            // Unparsable UniqueID text, including the empty string that DBNull gives, is logged
            // and skipped. That leaves the random Guid from this() in place instead of failing the
            // whole row.
            try
            {
                UniqueID = new Guid(drData["UniqueID"].ToString());
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("Policy::Policy", ex);
            }
            PolicyName = Convert.ToString(drData["PolicyName"]);
        }

        /// <summary>
        /// Constructor - copy constructor
        /// </summary>
        /// <param name="copyPolicy"></param>
        public Policy(Policy copyPolicy) : this()
        {
            // Copies through the typed properties into the new store from this(), so each key
            // receives the source's effective value, fallbacks included. Keys not exposed as
            // properties are not copied, IDPolicy stays 0 and UniqueID stays fresh. A new setting
            // property must be added here to survive copying.
            PolicyName = copyPolicy.PolicyName;
            RemoteCommsAllowed = copyPolicy.RemoteCommsAllowed;
            ConfigurationAllowed = copyPolicy.ConfigurationAllowed;
            RequestDeliveryReceipt = copyPolicy.RequestDeliveryReceipt;
            RequestReadReceipt = copyPolicy.RequestReadReceipt;
            ExternalEmailAllowed = copyPolicy.ExternalEmailAllowed;
            LimitEmailSize = copyPolicy.LimitEmailSize;
            LimitEmailSizeValue = copyPolicy.LimitEmailSizeValue;
            AllowAttachments = copyPolicy.AllowAttachments;
            LimitAttachmentSize = copyPolicy.LimitAttachmentSize;
            LimitAttachmentSizeValue = copyPolicy.LimitAttachmentSizeValue;
            LimitTotalAttachmentsSize = copyPolicy.LimitTotalAttachmentsSize;
            LimitTotalAttachmentsSizeValue = copyPolicy.LimitTotalAttachmentsSizeValue;
            AutoCopyOutbound = copyPolicy.AutoCopyOutbound;
            AutoCopyOutboundAddress = copyPolicy.AutoCopyOutboundAddress;
            AutoCopyInbound = copyPolicy.AutoCopyInbound;
            AutoCopyInboundAddress = copyPolicy.AutoCopyInboundAddress;
            ArchivePolicy = copyPolicy.ArchivePolicy;
            ArchiveAfter = copyPolicy.ArchiveAfter;
            PurgeAfter = copyPolicy.PurgeAfter;
            // Goes through the enum getter, so a source with no usable QuotaLimit gives the copy
            // an explicit Messages value.
            QuotaLimit = copyPolicy.QuotaLimit;
            QuotaMessagesValue = copyPolicy.QuotaMessagesValue;
            QuotaSizeValue = copyPolicy.QuotaSizeValue;
            QuotaPeriod = copyPolicy.QuotaPeriod;
            MessagePreviewAllowed = copyPolicy.MessagePreviewAllowed;
            OutboundMessageListAllowed = copyPolicy.OutboundMessageListAllowed;
            OutboundMessageContentAllowed = copyPolicy.OutboundMessageContentAllowed;
            ApproveAutoHold = copyPolicy.ApproveAutoHold;
            EnableQuota = copyPolicy.EnableQuota;
            AllowOverriding = copyPolicy.AllowOverriding;
            SendDailyQuotaUsage = copyPolicy.SendDailyQuotaUsage;
        }
        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Returns the policy name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives PolicyName only; the id and settings play no part in the text.
            return PolicyName;
        }

        /// <summary>
        /// Examines the policy to see whether its an example policy issued with the product.
        /// </summary>
        /// <param name="policy"></param>
        /// <returns></returns>
        public static bool ExamplePolicy(string policy)
        {
            // Matches case-insensitively against the three identifiers added by the static
            // constructor, using the LINQ Contains overload that takes a comparer.
            return _example.Contains(policy, StringComparer.InvariantCultureIgnoreCase);
        }

        #endregion Public Methods
    }

    /// <summary>
    /// policy event arguments class
    /// </summary>
    public class PolicyEventArgs : EncoreEventArgsT<Policy>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="policy"></param>
        public PolicyEventArgs(EventTypeEnum eventType, Policy policy)
            : base(eventType, policy)
        {
        }
    }
}
