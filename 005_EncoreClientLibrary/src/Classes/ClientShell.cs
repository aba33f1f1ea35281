/*
 * Holds three enums for network resources. Display kinds are numbered implicitly from zero, while
 * scope and type have explicit values: scope runs 1 to 5, and type uses the separate bits 1, 2 and
 * 8.
 */
namespace EncoreClientLibrary.Classes
{
    public enum ResourceDisplaytype
    {
        Generic,
        Domain,
        Server,
        Share,
        File,
        Group,
        Network,
        Root,
        Shareadmin,
        Directory,
        Tree,
        Ndscontainer
    }

    public enum ResourceScope
    {
        Connected = 0x00000001,
        GlobalNetwork = 0x00000002,
        Remembered = 0x00000003,
        Recent = 0x00000004,
        Context = 0x00000005
    }

    public enum ResourceType
    {
        Any = 0x00000000,
        Disk = 0x00000001,
        Print = 0x00000002,
        Reserved = 0x00000008,
    }
}
