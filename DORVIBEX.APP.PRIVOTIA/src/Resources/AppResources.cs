using System.IO;
using System.Threading.Tasks;

namespace DORVIBEX.APP.PRIVOTIA.Resources
{
    /// <summary>
    /// Texts that ship inside the app as embedded resources of this folder.
    /// </summary>
    public static class AppResources
    {
        public static async Task<string> ReadTextAsync(string fileName)
        {
            using (var stream = typeof(AppResources).Assembly.GetManifestResourceStream("DORVIBEX.APP.PRIVOTIA.Resources." + fileName))
            using (var reader = new StreamReader(stream))
                return await reader.ReadToEndAsync();
        }
    }
}
