// Stand-in for Android.Security.Keystore.KeyGenParameterSpec, KeyProperties and KeyStorePurpose
// (Mono.Android): what a key that the Android key store generates is for.
using System;
using Java.Security.Spec;

namespace Android.Security.Keystore
{
    [Flags]
    public enum KeyStorePurpose
    {
        Encrypt = 1,
        Decrypt = 2
    }

    public static class KeyProperties
    {
        public const string KeyAlgorithmAes = "AES";
        public const string BlockModeGcm = "GCM";
        public const string EncryptionPaddingNone = "NoPadding";
    }

    public class KeyGenParameterSpec : IAlgorithmParameterSpec
    {
        KeyGenParameterSpec(string alias)
        {
            KeystoreAlias = alias;
        }

        public string KeystoreAlias { get; }

        public class Builder
        {
            readonly string _alias;

            public Builder(string keystoreAlias, KeyStorePurpose purposes)
            {
                _alias = keystoreAlias;
            }

            /// <summary>
            /// Block modes and paddings, like the purposes, are dropped, so this stub enforces none
            /// of them on the key, unlike Android's key store.
            /// </summary>
            public Builder SetBlockModes(params string[] blockModes) => this;

            public Builder SetEncryptionPaddings(params string[] paddings) => this;

            public KeyGenParameterSpec Build() => new KeyGenParameterSpec(_alias);
        }
    }
}
