/*
 * Joins the mailbag, connection and storage contracts and adds events for header, mailbox-state
 * and mailbag changes.
 */
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;

public interface IMailbagDAO : IMailbag, IConnection, IMailbagStorageDAO
{
    event MessageHeadersEventHandler OnMessageHeadersEvent;

    event MailboxStateEventHandler OnMailboxStateEvent;

    event MailbagEventHandler OnMailbagEvent;
}
