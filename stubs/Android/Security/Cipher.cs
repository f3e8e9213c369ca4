// Stand-in for Javax.Crypto.Cipher, KeyGenerator, ISecretKey and GCMParameterSpec (Mono.Android):
// AES in GCM mode with keys that the phone's key store generates. As on Android, an encryption
// gets a fresh random IV, and the result is the ciphertext followed by the 128-bit tag.
using System;
using System.Security.Cryptography;
using Android.Security.Keystore;
using Java.Security;
using Java.Security.Spec;

namespace Javax.Crypto.Spec
{
    public class GCMParameterSpec : IAlgorithmParameterSpec
    {
        /// <summary>
        /// The tag length is ignored, so the tag is always 128 bits, while Java honours tLen.
        /// </summary>
        public GCMParameterSpec(int tLen, byte[] src)
        {
            IV = src;
        }

        internal byte[] IV { get; }
    }
}

namespace Javax.Crypto
{
    public enum CipherMode
    {
        EncryptMode = 1,
        DecryptMode = 2
    }

    public interface ISecretKey : IKey
    {
    }

    class SecretKey : ISecretKey
    {
        internal SecretKey(byte[] material)
        {
            Material = material;
        }

        internal byte[] Material { get; }
    }

    public class KeyGenerator
    {
        KeyGenParameterSpec _spec;

        public static KeyGenerator GetInstance(string algorithm, string provider)
        {
            if (algorithm != KeyProperties.KeyAlgorithmAes || provider != KeyStore.AndroidKeyStore)
                throw new GeneralSecurityException(algorithm + " KeyGenerator not available from " + provider);
            return new KeyGenerator();
        }

        public void Init(IAlgorithmParameterSpec @params)
        {
            _spec = (KeyGenParameterSpec)@params;
        }

        /// <summary>A new 256-bit key, stored in the key store under the spec's alias.</summary>
        public ISecretKey GenerateKey()
        {
            var material = RandomNumberGenerator.GetBytes(32);
            KeyStore.SetKey(_spec.KeystoreAlias, material);
            return new SecretKey(material);
        }
    }

    public class Cipher
    {
        const int TagBytes = 16;

        CipherMode _mode;
        SecretKey _key;
        byte[] _iv;

        public static Cipher GetInstance(string transformation)
        {
            if (transformation != "AES/GCM/NoPadding")
                throw new GeneralSecurityException("Cannot find any provider supporting " + transformation);
            return new Cipher();
        }

        public void Init(CipherMode opmode, IKey key)
        {
            if (opmode != CipherMode.EncryptMode)
                throw new GeneralSecurityException("GCM decryption needs the IV");
            Init(opmode, key, new Spec.GCMParameterSpec(TagBytes * 8, RandomNumberGenerator.GetBytes(12)));
        }

        /// <summary>
        /// A caller's IV is accepted in encrypt mode too, while Android's key store rejects it by
        /// default because its keys require randomized encryption.
        /// </summary>
        public void Init(CipherMode opmode, IKey key, IAlgorithmParameterSpec @params)
        {
            _mode = opmode;
            _key = (SecretKey)key;
            _iv = ((Spec.GCMParameterSpec)@params).IV;
        }

        public byte[] GetIV() => _iv;

        public byte[] DoFinal(byte[] input)
        {
            using (var aes = new AesGcm(_key.Material, TagBytes))
            {
                if (_mode == CipherMode.EncryptMode)
                {
                    var output = new byte[input.Length + TagBytes];
                    aes.Encrypt(_iv, input, output.AsSpan(0, input.Length), output.AsSpan(input.Length));
                    return output;
                }
                if (input.Length < TagBytes)
                    throw new GeneralSecurityException("input too short for the tag");
                var plain = new byte[input.Length - TagBytes];
                try
                {
                    aes.Decrypt(_iv, input.AsSpan(0, plain.Length), input.AsSpan(plain.Length), plain);
                }
                catch (AuthenticationTagMismatchException)
                {
                    // Android throws AEADBadTagException here, a subclass of this stub's
                    // GeneralSecurityException.
                    throw new GeneralSecurityException("mac check in GCM failed");
                }
                return plain;
            }
        }
    }
}
