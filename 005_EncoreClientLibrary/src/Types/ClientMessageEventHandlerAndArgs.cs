namespace EncoreClientLibrary.Types;

public delegate void ClientMessageEventHandler(object sender, ClientMessageEventArgs e);
