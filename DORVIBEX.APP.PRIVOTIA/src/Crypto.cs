using System.Security.Cryptography;

namespace DORVIBEX.APP.PRIVOTIA
{
    public static class Crypto
    {
        /// <summary>
        /// Returns the given number of cryptographically random bytes.
        /// </summary>
        public static byte[] CreateSalt(int lengthInBytes)
        {
            var salt = new byte[lengthInBytes];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            return salt;
        }
    }
}
