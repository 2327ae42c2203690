/*
 * Encrypts a string with DES under a password and reverses it. Each Encrypt call draws a fresh
 * 8-byte IV and stretches the password with PBKDF2 (Rfc2898DeriveBytes), using that IV as the
 * salt. It returns Base-64 of the IV followed by the ciphertext. TryDecrypt splits that layout
 * apart again, so both methods must agree on the 8-byte IV, the iteration count and the 8-byte
 * key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class DESEncryption : IEncryption
{
    /// <summary>
    /// Shared by both methods; changing it makes every earlier ciphertext derive a different key,
    /// so it no longer decrypts.
    /// </summary>
    private const int Iterations = 1000; /* RFC recommends at least 1000. */

    public string Encrypt(string plainText, string password)
    {
        if (plainText == null) throw new ArgumentNullException("plainText");
        // An empty password is rejected along with a null one, under the same exception type.
        if (String.IsNullOrEmpty(password)) throw new ArgumentNullException("password");

        DESCryptoServiceProvider encryptionProvider = new DESCryptoServiceProvider();
        encryptionProvider.GenerateIV(); /* A new IV should be used for each encryption. */

        /* We need a key based on your password and the randomly generated IV. This is done so that the same password can be used to encrypt more than once without the "dictionary attack" being able to know. */
        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, encryptionProvider.IV, Iterations);

        /* DES uses an 8-byte key. */
        byte[] derivedKey = key.GetBytes(8);

        using (MemoryStream stream = new MemoryStream())
        {
            using (CryptoStream cryptoStream = new CryptoStream(stream, encryptionProvider.CreateEncryptor(derivedKey, encryptionProvider.IV), CryptoStreamMode.Write))
            {
                // Written straight to the underlying stream before any data passes through the
                // CryptoStream, so the 8 IV bytes sit ahead of the ciphertext.
                stream.Write(encryptionProvider.IV, 0, encryptionProvider.IV.Length); /* Write the IV to the start of the encrypted string. */

                byte[] bytes = Encoding.UTF8.GetBytes(plainText);
                cryptoStream.Write(bytes, 0, bytes.Length);
                // Pads and emits the last block, and must come before ToArray or that block would
                // be missing. With the provider's default PKCS7 padding, 5 bytes of UTF-8 fill one
                // 8-byte block, giving 16 bytes with the IV, or 24 Base-64 characters.
                cryptoStream.FlushFinalBlock();

                return (Convert.ToBase64String(stream.ToArray())); /* Convert to Base-64 for transportation. */
            }
        }
    }

    public bool TryDecrypt(string cipherText, string password, out string plainText)
    {
        if (String.IsNullOrEmpty(cipherText) || String.IsNullOrEmpty(password))
        {
            plainText = string.Empty;
            return false;
        }

        // Malformed Base-64, a wrong password and damaged data all end in the catch, so callers
        // only ever see false and an empty string.
        try
        {
            byte[] cipherTextByteArray = Convert.FromBase64String(cipherText); /* Convert from Base-64 string. */

            using (MemoryStream stream = new MemoryStream(cipherTextByteArray))
            {
                DESCryptoServiceProvider encryptionProvider = new DESCryptoServiceProvider();
                byte[] iv = new byte[8];
                // Takes back the IV that Encrypt put first; the stream is left just past it, so
                // the CryptoStream below starts reading at the ciphertext.
                stream.Read(iv, 0, iv.Length); /* Read the IV from the start of the string. */


                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, iv, Iterations); /* Create a key based on your password and the IV. */

                byte[] derivedKey = key.GetBytes(8); /* DES uses an 8-byte key. */

                /* Decrypt the message. */
                using (CryptoStream cryptoStream = new CryptoStream(stream, encryptionProvider.CreateDecryptor(derivedKey, iv), CryptoStreamMode.Read))
                {
                    using (StreamReader reader = new StreamReader(cryptoStream))
                    {
                        plainText = reader.ReadToEnd();
                        return true;
                    }
                }
            }
        }
        catch (Exception e)/* -> exception on wrong password is thrown here! */
        {
            Console.WriteLine(e /* Recommended: Log the exception stacktrace at a minimum, NEVER log the password or derived key. */);
            plainText = string.Empty;
            return false;
        }
    }
}
