using System.IO;
using System.Linq;
using System.Reflection;

namespace NordeBex.Mobile.UI.Utils
{
    public static class ResourceManager
    {
        /// <summary>
        /// Returns the text of the embedded resource with the given file name.
        /// </summary>
        public static string GetFileAsString(string fileName)
        {
            var assembly = typeof(ResourceManager).GetTypeInfo().Assembly;
            var resourceName = assembly.GetManifestResourceNames().First(x => x.EndsWith("." + fileName));
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
