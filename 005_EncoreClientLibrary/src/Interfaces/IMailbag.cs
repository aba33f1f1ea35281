/*
 * Declares mailbag operations keyed by an integer mailbox id: reading message headers and
 * previews, reading mailbox state, and applying header and state updates.
 */
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;

public interface IMailbag
{
    void UpdateMessageHeaders(MessageUpdateList messages);

    MessageHeadersList GetMessageHeaders(int iMailboxID);

    MessagePreview GetMessagePreview(int iMailboxID, string strIDMessageHeader);

    MailboxState GetMailboxState(int iMailboxID);

    void UpdateMailboxState(int iMailboxID, MailboxStateUpdateEnum eMailboxUpdate, int iMinutes);
}
