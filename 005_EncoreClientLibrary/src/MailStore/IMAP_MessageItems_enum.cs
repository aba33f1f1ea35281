/*
 * Names IMAP message parts; each nonzero value is a distinct bit.
 */
namespace EncoreClientLibrary.MailStore;

public enum IMAP_MessageItems_enum
{
    None = 0,
    Header = 2,
    Envelope = 4,
    BodyStructure = 8,
    Message = 16
}
