/*
 * Declares a mail store that can be started and stopped, files messages for a user from a file
 * name or a Chilkat email, and adds, deletes and lists per-user mailboxes.
 */
using System.Collections.Generic;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;

public interface IMailStore
{
    void Start();

    void Stop();

    void StoreMsg(string userName, string fileName);

    void StoreMsg(string userName, Chilkat.Email email);

    void AddMailBox(UserData userData);

    void DeleteMailBox(UserData userData);

    bool IsMailBoxPresent(string userName);

    bool IsMailBoxPresent(ClientNamedUser namedUser);

    List<string> GetMailBoxNames();
}
