/*
 * Declares one hook for launching an external app from a string argument.
 */
namespace DORVIBEX.APP.PRIVOTIA.Interfaces
{
    public interface IOpenApp
    {
        void OpenExternalApp(string str);
    }
}
