/*
 * Tracks one queued mail file: it derives inbox, tracking and RFC822 paths from the given
 * directories and instance ID. It answers whether a virus verdict exists, whether a tracking file
 * allows resuming, and whether a quarantine-release header is present, and its resets clear
 * quarantine results and phishing actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using EncoreClientLibrary.Types;

namespace EncoreMTABase
{
	public class Encore_MTA_Message : MessageTracker
	{

		public Encore_MTA_Message(string sMTAInstanceID,
			string sMessageFile,
			string sQueuePath,
			string sInboxPath,
			Encore_MTA.MTAModes MTAMode)
			: base(MTAMode)
		{
			// Paths are plain concatenations, so the directories must end with a separator: inbox
			// "C:\in\", file "a.eml" and instance "2" give "C:\in\a.eml.2".
			sMessage = Path.GetFileNameWithoutExtension(sMessageFile);
			sMessageFilename = sInboxPath + sMessageFile + "." + sMTAInstanceID;
			sTrackingFilename = sQueuePath + sMessageFile;
			sRFC822Filename = sQueuePath + sMessageFile;
			ErrorMessage = "";
			IDMessageInSQL = 0;
            OtherQuarantineMatchingFilterTypes = new List<QuarantineFilterType>();
            OtherQuarantineReasons = new List<string>();
        }

		public bool DangerousMessage
		{
			get
			{
				bool bRetVal = false;
				// The primary filter type wins: when it is AV, only its reason is checked, and the
				// secondary lists are consulted only when the primary type is something else; a
				// match needs "virus" anywhere in a reason, ignoring case.
				if (this.QuarantineMatchingFilterType == QuarantineFilterType.AV)
				{
					if (this.QuarantineReason.IndexOf("virus", StringComparison.OrdinalIgnoreCase) >= 0)
					{
						bRetVal = true;
					}
				}
				else if (this.OtherQuarantineMatchingFilterTypes.Contains(QuarantineFilterType.AV))
				{
					if (this.OtherQuarantineReasons.Any(a => a.IndexOf("virus", StringComparison.OrdinalIgnoreCase) >= 0))
					{
						bRetVal = true;
					}
				}
				return bRetVal;
			}
		}

        public bool IsAutoMessage()
		{
			return AutoMessage;
		}
		public bool IsComplete()
		{
			return (Find(0, "processed", "false") == -1);
		}

		public bool ResumeProcessing()
		{
			return File.Exists(sTrackingFilename);
		}
        public bool IsReleasedFromQuarantine
        {
            get
            {
                foreach (GTHeader item in GTHeaders)
                {
                    // Header names are compared exactly and case-sensitively, and the header's
                    // data is ignored, so only its presence counts.
                    if (item.Header == "x-gt-quarantine-release")
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public bool TagSubjectLine { get; set; }
        public bool TagSubjectThreat { get; set; }
        public bool AddBannerToMessageBody { get; set; }
        public bool SendMessageAsAttachment { get; set; }
        public void ClearQuarantineData()
        {
            QuarantineMessage = false;
            QuarantineReason = "";
            QuarantineMatchingFilterType = EncoreClientLibrary.Types.QuarantineFilterType.None;
            // Fresh lists replace the old ones rather than clearing them.
            OtherQuarantineReasons = new List<string>();
            OtherQuarantineMatchingFilterTypes = new List<QuarantineFilterType>();
        }
        public void ClearPhishingActions()
        {
            this.TagSubjectLine = false;
            this.SendMessageAsAttachment = false;
            this.AddBannerToMessageBody = false;
        }

	}
}
