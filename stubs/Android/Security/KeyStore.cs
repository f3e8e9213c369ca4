// Stand-in for Java.Security.KeyStore, IKey and the algorithm parameter types (Mono.Android): the
// phone's "AndroidKeyStore", which keeps the app's keys by alias in the phone's key store file
// (outside the app's preferences) and hands the app only handles to them.
using System;
using Phone;

namespace Java.Security.Spec
{
    public interface IAlgorithmParameterSpec
    {
    }
}

namespace Java.Security
{
    public interface IKey
    {
    }

    public class GeneralSecurityException : Exception
    {
        public GeneralSecurityException(string message) : base(message)
        {
        }
    }

    public class KeyStore
    {
        internal const string AndroidKeyStore = "AndroidKeyStore";
        const string StoreFile = "keystore";

        public interface ILoadStoreParameter
        {
        }

        public static KeyStore GetInstance(string type)
        {
            if (type != AndroidKeyStore)
                throw new GeneralSecurityException(type + " KeyStore not available");
            return new KeyStore();
        }

        public void Load(ILoadStoreParameter param)
        {
        }

        /// <summary>The key of this alias, or null when the store has none.</summary>
        public IKey GetKey(string alias, char[] password)
        {
            return DeviceState.Load<string>(StoreFile).TryGetValue(alias, out var material)
                ? new Javax.Crypto.SecretKey(Convert.FromBase64String(material))
                : null;
        }

        internal static void SetKey(string alias, byte[] material)
        {
            var keys = DeviceState.Load<string>(StoreFile);
            keys[alias] = Convert.ToBase64String(material);
            DeviceState.Save(StoreFile, keys);
        }
    }
}
