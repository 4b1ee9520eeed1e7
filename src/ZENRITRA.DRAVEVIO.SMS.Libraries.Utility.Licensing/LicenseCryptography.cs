/*
 * Generates random license keys and uses them to AES-encrypt a license XML string into a file and
 * decrypt it back. Both file methods derive a 256-bit key and a 128-bit IV from the license key
 * through PBKDF2 with a fixed salt. The same license key string must therefore be passed to
 * EncryptLicenseFile and DecryptLicenseFile for the text to round-trip. Failures go to a lazily
 * created file logger: encryption swallows them, while decryption logs them and then throws.
 */
using ZENRITRA.DRAVEVIO.SMS.Libraries.Utility.ErrorLog;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Utility.Licensing
{
    public class LicenseCryptography
    {
        private const string LICENSE_SALT = "PLACEHOLDERSALT";
        /// <summary>
        /// Exact number of characters CreateLicenseKey returns; its loop stops only when the key
        /// reaches this length.
        /// </summary>
        internal const int LICENSE_KEY_LENGTH = 20;

        private Logger m_oLog;
        /// <summary>
        /// Builds the file logger on first use, so an instance that never fails never creates one.
        /// </summary>
        private Logger Log
        {
            get
            {
                if (m_oLog == null)
                {
                    m_oLog = new Logger();
                    m_oLog.LogType = Logger.LogTypes.File;
                    m_oLog.LogLocation = "Licensing";
                    m_oLog.LogName = "Builder Log";
                }
                return m_oLog;
            }
            set
            {
                m_oLog = null;
            }
        }

        /// <summary>
        /// Builds the key one character per accepted attempt, drawing a single cryptographically
        /// random byte each time after a 3 ms wait.
        /// </summary>
        public static string CreateLicenseKey()
        {
            string licenseKey = "";
            var randomByte = new byte[1];

            using (var random = new RNGCryptoServiceProvider())
            {
                while (licenseKey.Length != LICENSE_KEY_LENGTH)
                {
                    System.Threading.Tasks.Task.Delay(3).Wait();
                    random.GetBytes(randomByte);
                    // 222 is three times 74, so discarding bytes of 222 and above makes every
                    // remainder modulo 74 equally likely.
                    if (randomByte[0] >= 222)
                    {
                        continue;
                    }
                    // Maps the byte into 48 to 121. For example, 100 gives 48 + 26 = 74, which is
                    // 'J', while 10 gives 58, a colon, which the next test drops.
                    var randomValue = 48 + randomByte[0] % 74;
                    // Keeps only digits, uppercase letters and lowercase 'a' to 'y'; a rejected
                    // value just starts another attempt, so the number of iterations varies.
                    if ((randomValue <= 57 || randomValue >= 65) && (randomValue <= 90 || randomValue >= 97))
                    {
                        licenseKey += Microsoft.VisualBasic.Strings.Chr(randomValue);
                    }
                }
            }
            return licenseKey;
        }

        public void EncryptLicenseFile(string sLicenseXML, string sLicensePath, string sLicenseKey)
        {
            var encryptionKey = CreateKey(sLicenseKey);
            var encryptionIV = CreateIV(sLicenseKey);
            FileStream fileStream = null;
            CryptoStream aesEncryptStream = null;
            try
            {
                fileStream = new FileStream(sLicensePath, FileMode.Create, System.IO.FileAccess.ReadWrite);

                fileStream.SetLength(0); //clear all prior content
                var buffer = new Byte[4097];
                long bytesRead = 0;

                // ASCII yields one byte per character, so this string length equals
                // licenseBytes.Length.
                long bytesToRead = sLicenseXML.Length;
                int n;

                //create an aes crypto service provider
                var aesEncryptor = new AesCryptoServiceProvider();
                aesEncryptStream = new CryptoStream(fileStream, aesEncryptor.CreateEncryptor(encryptionKey, encryptionIV), CryptoStreamMode.Write);

                var licenseBytes = Encoding.ASCII.GetBytes(sLicenseXML);
                // Writes in chunks of at most 4097 bytes; a 10000-byte license goes out as 4097,
                // 4097 and 1806.
                while (bytesRead < bytesToRead)
                {
                    if (licenseBytes.Length - bytesRead > buffer.Length)
                    {
                        Array.Copy(licenseBytes, bytesRead, buffer, 0, buffer.Length);
                        n = buffer.Length;
                    }
                    else
                    {
                        n = (int)(licenseBytes.Length - bytesRead);
                        Array.Copy(licenseBytes, bytesRead, buffer, 0, n);
                    }
                    aesEncryptStream.Write(buffer, 0, n);
                    bytesRead += n;
                }
                return;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller gets no sign that the
                // file was not written.
                Log.AddMessage(ex, Logs.MessageType.Error);
                return;
            }
            finally
            {
                // Closing the crypto stream first writes the final padded block into the
                // still-open file; closing the file first would lose that block.
                if (aesEncryptStream != null)
                {
                    aesEncryptStream.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        public string DecryptLicenseFile(string sLicenseFile, string sLicenseKey)
        {
            var decryptionKey = CreateKey(sLicenseKey);
            var decryptionIV = CreateIV(sLicenseKey);
            FileStream fileStream = null;
            CryptoStream aesDecryptStream = null;
            string sLicenseXML = "";

            try
            {
                try
                {
                    fileStream = new FileStream(sLicenseFile, FileMode.Open, FileAccess.Read);

                    //create an aes crypto service provider instance
                    var aesDecryptor = new AesCryptoServiceProvider();
                    aesDecryptStream = new CryptoStream(fileStream, aesDecryptor.CreateDecryptor(decryptionKey, decryptionIV), CryptoStreamMode.Read);

                    var licenseBytes = new Byte[4097];
                    int bytesRead;
                    // Reads until the crypto stream returns 0, appending each chunk as ASCII text.
                    while ((bytesRead = aesDecryptStream.Read(licenseBytes, 0, licenseBytes.Length)) > 0)
                    {
                        sLicenseXML += Encoding.ASCII.GetString(licenseBytes, 0, bytesRead);
                    }
                }
                finally
                {
                    if (aesDecryptStream != null)
                    {
                        aesDecryptStream.Close();
                    }
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // A wrong key usually surfaces here as a padding error on the last block. By this
                // point the inner finally has already closed both streams, and the cause is logged
                // before being replaced by a generic invalid-key exception.
                Log.AddMessage(ex, Logs.MessageType.Error);
                Log.AddMessage("The supplied License Key is invalid.", Logs.MessageType.Error);
                throw new Exception("The supplied License Key is invalid.");
            }
            return sLicenseXML;
        }

        /// <summary>
        /// Rfc2898DeriveBytes here uses its default iteration count and HMAC-SHA1; the same
        /// password and salt always give the same bytes, which is what lets decryption reproduce
        /// the encryption key.
        /// </summary>
        private byte[] CreateKey(string strPassword)
        {
            //pass phrase must be at least 8 bytes (we're using 15)
            var bSalt = Encoding.ASCII.GetBytes(LICENSE_SALT);

            //create a 256 bit encryption key
            var pdb = new Rfc2898DeriveBytes(strPassword, bSalt);
            return pdb.GetBytes(32); //256 bits = 32 bytes
        }

        /// <summary>
        /// Derives the IV the same way as CreateKey but takes 16 bytes, so the IV depends only on
        /// the license key.
        /// </summary>
        private byte[] CreateIV(string strPassword)
        {
            //pass phrase must be at least 8 bytes (we're using 15)
            var bSalt = Encoding.ASCII.GetBytes(LICENSE_SALT);

            //create a 128 bit IV
            var pdb = new Rfc2898DeriveBytes(strPassword, bSalt);
            return pdb.GetBytes(16); //128 bits = 16 bytes
        }
    }
}
