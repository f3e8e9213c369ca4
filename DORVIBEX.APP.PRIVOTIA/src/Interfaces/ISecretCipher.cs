namespace DORVIBEX.APP.PRIVOTIA.Interfaces
{
    /// <summary>
    /// Encrypts a secret, such as a saved password, with a key that the device keeps; Decrypt gives
    /// an empty string for a value that this key did not encrypt.
    /// </summary>
    public interface ISecretCipher
    {
        string Encrypt(string text);

        string Decrypt(string encrypted);
    }
}
