/*
 * Stores a single username and password pair; reads and saving are synchronous, only deletion is
 * asynchronous.
 */
using System.Threading.Tasks;

namespace DORVIBEX.APP.PRIVOTIA.Interfaces
{
    public interface ILoginStoreService
    {
        void SaveLogin(string userName, string password);

        string GetUserName();

        string GetPassword();

        bool LoginExist();

        Task DeleteLoginAsync();
    }
}
