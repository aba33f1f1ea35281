/*
 * Holds outbound filters and decides which recipients of a message may be sent to.
 * AreRecipientsAllowed splits the recipient string on semicolons, uses FindBestMatch to find a
 * filter for each address, and records each matched filter under its address in a RecipientFilter.
 * Any disallowed or oversized recipient clears Deliver for the whole message, while addresses with
 * no filter are only logged and stay deliverable. FindByID matches on IDOutboundFilter.
 */
using EncoreClientLibrary.Classes;
using EncoreUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EncoreClientLibrary.Types {
  /// <summary>
  /// A List of outbound filters
  /// </summary>
  public class OutboundFilterList : EncoreListT<OutboundFilter> {

    #region constructors
    public OutboundFilterList(OutboundFilter[] outboundFilterArr)
      : base(outboundFilterArr) {
    }

    public OutboundFilterList()
      : base() {
    }
    #endregion


    #region protected functions
    /// <summary>
    /// Method to find an OutboundFilter matching the search criteria.
    /// </summary>
    /// <param name="findObject">OutboundFilter with one or more properties set that will be tested with equals</param>
    /// <returns>A matching OutboundFilter or null if not found</returns>
    protected override OutboundFilter FindByID(OutboundFilter findObject) {
      OutboundFilter ofRes = this.
        Where(ofSearch => (ofSearch.IDOutboundFilter == findObject.IDOutboundFilter)).
        FirstOrDefault();
      return ofRes;
    }
    #endregion

    #region private functions
    private OutboundFilter FindBestMatch(string strEmail) {
      using(TraceLogger.LogEntryExit(5, "OuboundFilterList::FindBestMatch()")) {
        OutboundFilter ofResult = null;

        // find an entry in the list which has an empty email value
        OutboundFilter ofDefault = this.Where(bweSearch => bweSearch.EmailValue.Equals(string.Empty, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

        string strChewedEmail = strEmail;
        int iAtPos = strEmail.IndexOf("@");
        for(int iC = 0; iC <= iAtPos + 1; iC++) {
          ofResult = this.Where(bweSearch => bweSearch.EmailValue.Equals(strChewedEmail, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
          if(ofResult != null) {
            break;
          } else {
            if(strChewedEmail.Length != 0) {
              if(iC == 0) {
                strChewedEmail = "*" + strChewedEmail;
              } else {
                strChewedEmail = strChewedEmail.Remove(1, 1);
              }
            }
          }
        }
        if(ofResult == null) {
          if(ofDefault != null) {
            ofResult = ofDefault;
          }
        }
        return ofResult;
      }
    }
    #endregion

    #region public functions
    public ClientDeliveryInstructions AreRecipientsAllowed(string strRecipients, int iSize) {
      using(TraceLogger.LogEntryExit(5, "OuboundFilterList::AreRecipientsAllowed()")) {
        // Deliver starts true and is only ever cleared, so a single blocked recipient stops
        // delivery of the whole message.
        ClientDeliveryInstructions clientDeliveryInstructionsResult = new ClientDeliveryInstructions();
        clientDeliveryInstructionsResult.Deliver = true;
        RecipientFilter rfRecipientFilter = new RecipientFilter();

        // Entries are not trimmed, so a space after a semicolon stays part of the address and of
        // its key. A trailing semicolon gives an empty entry, which matches the empty-EmailValue
        // default filter. A repeated address overwrites its own key.
        string[] arrRecipients = strRecipients.Split(';');
        foreach(string strEmail in arrRecipients) {
          OutboundFilter ofActual = FindBestMatch(strEmail);
          if(ofActual != null) {
            if(ofActual.Allowed == true) {
              if(ofActual.EnableSizeLimit == true) {
                // Example: with SizeLimit 100 the limit is 102400, so a message of 150000 blocks
                // delivery, while 50000 passes and sets IgnoringSizeLimit on the filter object in
                // this list, where it stays set for later calls.
                if(ofActual.SizeLimit * 1024 < iSize) {
                  clientDeliveryInstructionsResult.Deliver = false;
                  rfRecipientFilter[strEmail] = ofActual;
                } else {
                  ofActual.IgnoringSizeLimit = true;
                  rfRecipientFilter[strEmail] = ofActual;
                }

              } else {
                // no size check so recipient OK
                rfRecipientFilter[strEmail] = ofActual;
                continue;
              }
            } else {// Allowed flag false
              clientDeliveryInstructionsResult.Deliver = false;                
              rfRecipientFilter[strEmail] = ofActual;
              continue;
            }
          } else {
            // log that email entry does not exist
            TraceLogger.WriteLine(5, "No matching entry for {0}", strEmail);
          }

        }//foreach
        clientDeliveryInstructionsResult.MatchingRecipients = rfRecipientFilter;
        return clientDeliveryInstructionsResult;
      }
    }
    #endregion
  }
}
