/*
 * Splits packed bytes into a key and IV, reporting success.
 */
namespace EncoreClientLibrary.Interfaces
{
    public interface IDecrypt
    {
        bool DecryptKeys(byte[] keys, out byte[] key, out byte[] iv);
    }
}
