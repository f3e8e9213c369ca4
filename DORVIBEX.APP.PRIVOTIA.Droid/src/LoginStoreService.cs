/*
 * Keeps one saved login in a private preferences file named "login". The user name is stored as
 * given, and the password goes through SecretCipher on the way in and out.
 */
using System.Threading.Tasks;
using Android.Content;
using DORVIBEX.APP.PRIVOTIA.Droid;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(LoginStoreService))]
namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    /// <summary>
    /// The saved user name and password, in the app's private shared preferences; the password is
    /// encrypted by SecretCipher.
    /// </summary>
    public class LoginStoreService : ILoginStoreService
    {
        const string UserNameKey = "username";
        const string PasswordKey = "password";

        /// <summary>
        /// The preferences are fetched again through Forms.Context on every access, so no object is
        /// held between calls.
        /// </summary>
        static ISharedPreferences Preferences => Forms.Context.GetSharedPreferences("login", FileCreationMode.Private);

        public void SaveLogin(string userName, string password)
        {
            Preferences.Edit().PutString(UserNameKey, userName).PutString(PasswordKey, new SecretCipher().Encrypt(password)).Commit();
        }

        public string GetUserName()
        {
            return Preferences.GetString(UserNameKey, null);
        }

        public string GetPassword()
        {
            // A missing key passes null to Decrypt, which returns an empty string for null and for
            // any value it cannot decrypt.
            return new SecretCipher().Decrypt(Preferences.GetString(PasswordKey, null));
        }

        public bool LoginExist()
        {
            var preferences = Preferences;
            // Both keys must be present. It does not check whether the stored password still
            // decrypts.
            return preferences.Contains(UserNameKey) && preferences.Contains(PasswordKey);
        }

        public Task DeleteLoginAsync()
        {
            // Commit writes synchronously, so the task is already complete when it is returned.
            Preferences.Edit().Remove(UserNameKey).Remove(PasswordKey).Commit();
            return Task.CompletedTask;
        }
    }
}
