// Stands in for the LumiSoft.Net library: its IMAP client namespace, which callers import but use nothing from.
namespace LumiSoft.Net.IMAP.Client
{
    internal static class IMAP_Client_Namespace
    {
    }
}
