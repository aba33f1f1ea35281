/*
 * Packs a key and IV into one byte array.
 */
namespace EncoreClientLibrary.Interfaces
{
    public interface IEncrypt
    {
        byte[] EncryptKeys(byte[] key, byte[] iv);
    }
}
