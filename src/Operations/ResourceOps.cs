/*
 * Reads strings, image brushes and styles from Application.Current.Resources by key, and writes
 * embedded byte arrays to disk. The lookups use an as cast, so a missing key or a value of another
 * type yields null. GetString returns string.Empty only when the lookup throws.
 */
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Operations
{
    internal static class ResourceOps
    {
        internal static string GetString(string resourceName)
        {
            try
            {
                return Application.Current.Resources[resourceName] as string;
            }
            catch
            {
                return string.Empty;
            }
        }

        internal static ImageBrush GetTileBgImage(string resourceName)
        {
            try
            {
                // A missing image still yields a brush, with a null ImageSource, rather than null.
                var img = Application.Current.Resources[resourceName] as BitmapImage;
                return new ImageBrush
                {
                    ImageSource = img,
                    Stretch = Stretch.Fill
                };
            }
            catch
            {
            }
            return null;
        }

        internal static Style GetStyle(string resourceName)
        {
            try
            {
                return Application.Current.Resources[resourceName] as Style;
            }
            catch
            {
            }
            return null;
        }

        internal static bool WriteResourceToLocation(byte[] resource, string outputFile)
        {
            // A relative name is placed in the executing assembly's folder; a rooted path such as
            // the one UnZip passes stays unchanged.
            outputFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), outputFile);
            // An existing file is never overwritten and counts as success, even if its contents
            // differ from the resource.
            if (File.Exists(outputFile))
            {
                return true;
            }

            try
            {
                File.WriteAllBytes(outputFile, resource);
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
