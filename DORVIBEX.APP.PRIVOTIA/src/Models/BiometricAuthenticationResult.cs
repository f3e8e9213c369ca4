/*
 * Holds a pass flag and an error message, both settable by callers.
 */
namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class BiometricAuthenticationResult
    {
        public BiometricAuthenticationResult()
        {
        }


        public bool Passed { get; set; }
        public string ErrorMessage { get; set; }
    }
}
