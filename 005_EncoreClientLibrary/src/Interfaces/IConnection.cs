using EncoreClientLibrary.Classes;

namespace EncoreClientLibrary.Interfaces
{
    /// <summary>
    /// Connection state shared by the DAOs that talk to the service.
    /// </summary>
    public  interface IConnection
    {
        bool Connected { get; }
        string ClientEndPoint { get; }
        string ClientAddress { get; }
        // when this comes in, do a reload of this.
        // in connection state 'Connecting'
        event ConnectedEventHandler OnConnectedEvent;
    }
}
