/*
 * Delegate for events that carry ScheduleTimesEventArgs.
 */
namespace EncoreClientLibrary.Settings;

public delegate void ScheduleTimesEventHandler(object sender, ScheduleTimesEventArgs e);
