/*
 * Adds a named-user change event to the named-user operations contract.
 */
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;

public interface INamedUserDAO : INamedUserOperations
{
    event ClientNamedUser.EncoreClientNamedUserEventHandler OnNamedUserEvent;
}
