// Stands in for the maker's crypto class that decrypts Argon's encrypted fibrillation tables.
// No working decoder is written: no certificate is ever loaded and Decrypt gives nothing back,
// so the calculator's own paths report the data as missing.
using System.IO;

namespace WeldaTo.Crypto.NetworkEarthing
{
    public class EncryptDecrypt
    {
        public void GetCertificateAndKey(string pfxFilename, string password)
        {
            if (!File.Exists(pfxFilename))
            {
                throw new FileNotFoundException("Certificate file not found", pfxFilename);
            }
        }

        public byte[] Decrypt(byte[] encryptedData)
        {
            return null;
        }
    }
}
