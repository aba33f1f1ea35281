/*
 * Describes a named user's id, name parts, username, password, unique id and policy; FullName is
 * read-only.
 */
namespace EncoreClientLibrary.Interfaces;

public interface INamedUser
{
    int IDNamedUser { get; set; }

    string FirstName { get; set; }

    string LastName { get; set; }

    string Username { get; set; }

    string FullName { get; }

    string Password { get; set; }

    string UniqueID { get; set; }

    string Policy { get; set; }
}
