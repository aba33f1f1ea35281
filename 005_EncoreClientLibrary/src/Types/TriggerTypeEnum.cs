/*
 * Two-value enum, Daily or Regular, with Daily as the zero default.
 */
namespace EncoreClientLibrary.Types
{
    public enum TriggerTypeEnum
    {
        Daily, Regular
    }
}
