/*
 * Encrypts strings with AES-GCM under one key that the Android key store holds under the alias
 * saved_login. Key() returns that key, creating it on first use, and Encrypt and Decrypt each
 * build a new Cipher around it. No key material leaves the store.
 */
using System;
using System.Text;
using Android.Security.Keystore;
using DORVIBEX.APP.PRIVOTIA.Droid;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Java.Security;
using Javax.Crypto;
using Javax.Crypto.Spec;
using Xamarin.Forms;

[assembly: Dependency(typeof(SecretCipher))]
namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    /// <summary>
    /// Encrypts with AES-GCM under a key that the Android key store generates and keeps. The stored
    /// form is the IV and the ciphertext in Base64, joined by a colon.
    /// </summary>
    public class SecretCipher : ISecretCipher
    {
        const string KeyStoreName = "AndroidKeyStore";
        const string KeyAlias = "saved_login";
        const string Transformation = "AES/GCM/NoPadding";
        const int TagBits = 128;

        static IKey Key()
        {
            var keyStore = KeyStore.GetInstance(KeyStoreName);
            // The key store must be loaded before GetKey can read its entries.
            keyStore.Load(null);
            var key = keyStore.GetKey(KeyAlias, null);
            if (key != null)
                return key;

            var generator = KeyGenerator.GetInstance(KeyProperties.KeyAlgorithmAes, KeyStoreName);
            generator.Init(new KeyGenParameterSpec.Builder(KeyAlias, KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt)
                .SetBlockModes(KeyProperties.BlockModeGcm)
                .SetEncryptionPaddings(KeyProperties.EncryptionPaddingNone)
                .Build());
            // The generated key stays in the store under KeyAlias, so later calls find it with
            // GetKey instead of creating a second one.
            return generator.GenerateKey();
        }

        public string Encrypt(string text)
        {
            // Null or empty input yields an empty string rather than a ciphertext. Decrypt maps
            // that back to empty, since the empty string has no colon.
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            var cipher = Cipher.GetInstance(Transformation);
            cipher.Init(CipherMode.EncryptMode, Key());
            var encrypted = cipher.DoFinal(Encoding.UTF8.GetBytes(text));
            // Init is given no IV, so the cipher picks its own. GetIV reads it back so that
            // Decrypt can rebuild the GCMParameterSpec.
            return Convert.ToBase64String(cipher.GetIV()) + ":" + Convert.ToBase64String(encrypted);
        }

        public string Decrypt(string encrypted)
        {
            // Base64 never contains a colon. Any input that does not split into exactly two parts
            // returns empty before the key store is touched, including null, empty or text with
            // extra colons.
            var parts = (encrypted ?? string.Empty).Split(':');
            if (parts.Length != 2)
                return string.Empty;

            try
            {
                var cipher = Cipher.GetInstance(Transformation);
                // If the alias is missing, Key() creates a new key here. The GCM check then fails
                // against the old data, and the exception is caught, giving an empty result.
                cipher.Init(CipherMode.DecryptMode, Key(), new GCMParameterSpec(TagBits, Convert.FromBase64String(parts[0])));
                return Encoding.UTF8.GetString(cipher.DoFinal(Convert.FromBase64String(parts[1])));
            }
            catch (Exception)
            {
                // A value saved before passwords were encrypted, or under a key since lost.
                return string.Empty;
            }
        }
    }
}
