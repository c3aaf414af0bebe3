/*
 * Decrypts strings or byte arrays using a settable key and initialization vector.
 */
namespace Bellanor.Core.Security
{
    public interface IDecryptor
    {
        byte[] Key
        {
            get;
            set;
        }

        byte[] IV
        {
            get;
            set;
        }

        string Decrypt(string data);
        byte[] Decrypt(byte[] binary);
    }
}
