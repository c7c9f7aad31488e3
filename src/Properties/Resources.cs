using System.IO;
using System.Reflection;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Properties
{
    /// <summary>
    /// Binary resources embedded in this assembly by the project file.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Newtonsoft.Json.dll of the referenced package, loaded by <see cref="Operations.JsonConvertOps"/>.
        /// </summary>
        internal static byte[] Newtonsoft_Json => GetBytes("Newtonsoft.Json.dll");

        /// <summary>
        /// 7-Zip's standalone console program, written out and run by <see cref="Operations.MiscOps.UnZip"/>.
        /// </summary>
        internal static byte[] _7za => GetBytes("7za.exe");

        private static byte[] GetBytes(string name)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
