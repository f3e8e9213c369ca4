/*
 * Platform file helper: OpenFile takes raw bytes and yields a string, DeleteFile takes nothing.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Interfaces
{
    public interface IFileHelper
    {
        Task<string> OpenFile(byte[] content);

        Task DeleteFile();
    }
}
