/*
 * Declares ConfigState, a data-contract enum whose five members are each marked EnumMember so
 * DataContractSerializer can send any of them, and the ConnectedEventHandler delegate for events
 * that carry ConnectedEventArgs.
 */
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Configuration.Install;

using Ixmeren.Discovery;

using EncoreUtils;
using EncoreClientLibrary.Types;
using Ixmeren.TraceLib;
using Ixmeren.PacketStore.ClientLib;
using SimpleImpersonation;
using System.Net.Mail;
using LumiSoft.Net.SMTP.Client;
using System.Net.Sockets;

namespace EncoreClientLibrary.Classes
{
    [DataContract]
    public enum ConfigState
    {
        [EnumMember] Idle,
        [EnumMember] NothingAtServer,
        [EnumMember] WaitingForUser,
        [EnumMember] Apply,
        [EnumMember] Discard,
    }

    public delegate void ConnectedEventHandler(object sender, ConnectedEventArgs e);
}
