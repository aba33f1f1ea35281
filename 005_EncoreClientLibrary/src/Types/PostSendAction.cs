/*
 * Three-value enum, Move, Delete or Retain, with Move as the zero default.
 */
namespace EncoreClientLibrary.Types
{
    public enum PostSendAction
    {
        Move,
        Delete,
        Retain
    }
}
