/*
 * Encrypts and decrypts strings with AES, deriving the key and IV on every call from a fixed
 * passphrase and salt through PBKDF2 (Rfc2898DeriveBytes). Encrypt turns UTF-16 text into Base64
 * ciphertext and Decrypt reverses it, so both must keep the same passphrase, salt, encoding and
 * derivation order for values to round-trip.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


namespace eForms.Data.Local.Models
{
    public class GeneratePassword
    {
        public string Encrypt(string clearText)
        {
            try
            {
                if (clearText == null)
                {
                    clearText = "";
                }
                string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
                // Encoding.Unicode is UTF-16LE, two bytes per character here, and Decrypt must
                // decode with the same encoding.
                byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);

                byte[] salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
                using (Aes encryptor = Aes.Create())
                {
                    Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, salt);
                    // The key is drawn before the IV from one derivation stream, so swapping these
                    // two lines in either method yields different bytes and breaks decryption.
                    encryptor.Key = pdb.GetBytes(32);
                    encryptor.IV = pdb.GetBytes(16);
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(clearBytes, 0, clearBytes.Length);
                            // Closing flushes the final padded block into ms before ToArray reads
                            // it.
                            cs.Close();
                        }
                        // Example: "ab" is 4 bytes, padded to one 16-byte block, giving 24 Base64
                        // characters.
                        clearText = Convert.ToBase64String(ms.ToArray());
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return clearText;
        }

        public string Decrypt(string cipherText)
        {
            try
            {
                if (cipherText == null)
                {
                    cipherText = "";
                }
                string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
                // Input that is not valid Base64 throws FormatException, which the catch rethrows
                // unchanged.
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                byte[] salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
                using (Aes encryptor = Aes.Create())
                {
                    Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, salt);
                    encryptor.Key = pdb.GetBytes(32);
                    encryptor.IV = pdb.GetBytes(16);
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(cipherBytes, 0, cipherBytes.Length);
                            cs.Close();
                        }
                        cipherText = Encoding.Unicode.GetString(ms.ToArray());
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return cipherText;
        }

    }



}
