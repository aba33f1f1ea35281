/*
 * Delegate for events that carry BackupInfoEventArgs.
 */
namespace EncoreClientLibrary.Types;

public delegate void BackupInfoEventHandler(object sender, BackupInfoEventArgs e);
