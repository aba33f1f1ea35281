/*
 * Delegate named BackupStatusEventHandler, whose arguments type is BackupStatusStateEventArgs.
 */
namespace EncoreClientLibrary.Types;

public delegate void BackupStatusEventHandler(object sender, BackupStatusStateEventArgs e);
