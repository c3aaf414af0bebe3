/*
 * Encrypts strings or byte arrays using a settable key and initialization vector.
 */
namespace Bellanor.Core.Security
{
    public interface IEncryptor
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

        string Encrypt(string data);
        byte[] Encrypt(byte[] binary);
    }
}
