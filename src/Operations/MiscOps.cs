/*
 * Holds the helpers that build the sample catalog, fetch the demos list, set up web access through
 * a proxy, extract zips, launch programs and load preview images. GetSamples walks the folders
 * from RegOps.GetC1SampleDirectoriesFromRegistry. It reads each sample through GetSampleDetails
 * and GetSolution, and stores the result as a JArray parsed from JsonConvertOps output.
 * GetCredential fills the GlobalVariables proxy and user fields that GetWebClient reads, so
 * GetWebClient only uses a proxy after GetCredential has succeeded. The image loaders fall back to
 * the "NoPrevImg" application resource.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;
using GrapeCity.Apps.Tools.SamplesExplorer.Containers;
using GrapeCity.Apps.Tools.SamplesExplorer.Variables;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Operations
{
    internal static class MiscOps
    {
        internal static void ShutDown()
        {
            // Shutdown asks WPF to end the application; Environment.Exit(0) then ends the process
            // at once with exit code 0.
            Application.Current.Shutdown();
            Environment.Exit(0);
        }

        internal static void GetSampleDetails(string readmeFile, out string sampleName, out string sampleDescription, out string sampleDetailedDescription, out string sampleReadme)
        {
            // Initiate return values
            sampleName = sampleDescription = sampleDetailedDescription = sampleReadme = string.Empty;

            // Read the file
            var fileLines = File.ReadAllLines(readmeFile, Encoding.UTF8);

            // Parse file lines
            if (fileLines.Length != 0)
            {
                sampleName = fileLines[0];
            }
            if (fileLines.Length > 2)
            {
                sampleDescription = fileLines[2];
            }
            // A file of exactly four lines passes this test, but the loop starts at index 4, so
            // its detailed description stays empty.
            if (fileLines.Length > 3)
            {
                for (var i = 4; i < fileLines.Length; i++)
                {
                    // A newline is inserted only once the text is non-empty, so leading blank
                    // lines in the detail section are dropped without leaving line breaks.
                    sampleDetailedDescription = sampleDetailedDescription +
                                                (string.IsNullOrEmpty(sampleDetailedDescription) ? fileLines[i] : Environment.NewLine + fileLines[i]);
                }
            }
            // The lines are joined with no separator, so the readme text loses its line breaks.
            sampleReadme = string.Join("", fileLines);
        }

        /// <summary>
        /// Gathers the samples of every folder that RegOps finds, laid out as
        /// &lt;Edition&gt;/&lt;Group&gt;/&lt;Sample&gt;/readme.txt, into GlobalVariables.Samples. A folder
        /// without readme.txt is no sample. An edition found in several folders keeps all its
        /// groups. Any failure leaves an empty JArray.
        /// </summary>
        internal static void GetSamples()
        {
            var c1Samples = new C1Samples { Samples = new List<EditionSamples>() };

            foreach (var samplesDir in RegOps.GetC1SampleDirectoriesFromRegistry())
            {
                // An unreadable folder is skipped; the others are still gathered.
                try
                {
                    foreach (var editionDir in Directory.GetDirectories(samplesDir))
                    {
                        var editionName = Path.GetFileName(editionDir);
                        // Editions are matched by exact name, so the same edition folder under two
                        // roots fills one EditionSamples.
                        var edition = c1Samples.Samples.FirstOrDefault(s => s.Edition == editionName);
                        if (edition == null)
                        {
                            edition = new EditionSamples { Edition = editionName, SampleGroups = new List<SampleGroup>() };
                            c1Samples.Samples.Add(edition);
                        }

                        foreach (var groupDir in Directory.GetDirectories(editionDir))
                        {
                            // A new group is made for every group folder, so groups with the same
                            // name under two roots appear twice.
                            var group = new SampleGroup { Group = Path.GetFileName(groupDir), Samples = new List<Sample>() };

                            foreach (var sampleDir in Directory.GetDirectories(groupDir))
                            {
                                var readme = Path.Combine(sampleDir, "readme.txt");
                                if (!File.Exists(readme))
                                {
                                    continue;
                                }

                                string name, description, detailedDescription, readmeText;
                                // Each readme is read in full here; an exception in the read skips
                                // the rest of this root folder through the catch below.
                                GetSampleDetails(readme, out name, out description, out detailedDescription, out readmeText);
                                var preview = Path.Combine(sampleDir, "screenshot.png");

                                // ReadMe holds the readme file's path, and ID is a fresh GUID, so
                                // IDs differ on every call.
                                group.Samples.Add(new Sample
                                {
                                    SampleName = name,
                                    Description = description,
                                    DetailedDescription = detailedDescription,
                                    ReadMe = readme,
                                    PreviewImage = File.Exists(preview) ? preview : string.Empty,
                                    CSSolution = GetSolution(sampleDir, "CS"),
                                    VBSolution = GetSolution(sampleDir, "VB"),
                                    JSSolution = GetSolution(sampleDir, "JS"),
                                    TSSolution = GetSolution(sampleDir, "TS"),
                                    SampleDir = sampleDir,
                                    GroupName = group.Group,
                                    ID = Guid.NewGuid().ToString()
                                });
                            }

                            // A group is added even when none of its folders had a readme.txt,
                            // leaving an empty Samples list.
                            edition.SampleGroups.Add(group);
                        }
                    }
                }
                catch
                {
                }
            }

            try
            {
                // An empty string from GetWritableSamples makes JArray.Parse throw, which lands in
                // the empty-array branch.
                GlobalVariables.Samples = JArray.Parse(JsonConvertOps.GetWritableSamples(c1Samples.Samples));
            }
            catch
            {
                GlobalVariables.Samples = new JArray();
            }
        }

        /// <summary>
        /// The first solution file under the sample's language folder, or an empty string.
        /// </summary>
        private static string GetSolution(string sampleDir, string language)
        {
            var langDir = Path.Combine(sampleDir, language);
            // The search covers every subfolder of the language folder, and the match taken is
            // whichever Directory.GetFiles returns first.
            return Directory.Exists(langDir) ? Directory.GetFiles(langDir, "*.sln", SearchOption.AllDirectories).FirstOrDefault() ?? string.Empty : string.Empty;
        }

        /// <summary>
        /// Downloads the demos list, a JSON array, from demosUrl into GlobalVariables.Demos. Each
        /// item names its Edition, its Name, the ZipUrl of its zip and the Program inside the zip
        /// to start. Any failure leaves an empty JArray.
        /// </summary>
        internal static void GetDemos(string demosUrl)
        {
            try
            {
                using (var client = GetWebClient())
                {
                    // A download error, invalid JSON or a JSON root that is not an array all throw
                    // and leave an empty JArray.
                    GlobalVariables.Demos = JArray.Parse(client.DownloadString(demosUrl));
                }
            }
            catch
            {
                GlobalVariables.Demos = new JArray();
            }
        }

        /// <summary>
        /// A C1WebClient reading UTF-8 that goes through GlobalVariables.ProxyUri, with DomainUser
        /// and DomainUserPassword, when GetCredential has set it.
        /// </summary>
        internal static C1WebClient GetWebClient()
        {
            var client = new C1WebClient { Encoding = Encoding.UTF8 };
            // With no ProxyUri set, the client keeps its default proxy settings.
            if (!string.IsNullOrEmpty(GlobalVariables.ProxyUri))
            {
                client.Proxy = new WebProxy(GlobalVariables.ProxyUri)
                {
                    Credentials = new NetworkCredential(GlobalVariables.DomainUser, GlobalVariables.DomainUserPassword)
                };
            }
            return client;
        }

        /// <summary>
        /// Looks up the stored credential for target through CredentialManagement.dll, read as
        /// bytes from the executable's folder. On success it sets DomainUser, DomainUserPassword
        /// and ProxyUri. Example: port 8080 makes ProxyUri the target followed by ":8080". It
        /// returns true when the type is missing or Load returns null, leaving the globals as they
        /// were. Any exception clears all three and returns false.
        /// </summary>
        internal static bool GetCredential(string target, int port)
        {
            try
            {
                var credentialAssemblyBytes = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CredentialManagement.dll"));
                var credentialAssembly = Assembly.Load(credentialAssemblyBytes);
                var credentialType = credentialAssembly.GetType("CredentialManagement.Credential");

                if (credentialType == null)
                {
                    return true;
                }

                object credential = Activator.CreateInstance(credentialType);
                var flags = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public;

                credentialType.GetProperty("Target").SetValue(credential, target, null);
                var loadMethod = credentialType.GetMethod("Load", flags);

                // Only a missing Load method or a null result stops here; any other returned
                // value, even a boxed false, lets the code read the properties.
                var loadReturn = loadMethod?.Invoke(credential, null);
                if (loadReturn == null)
                {
                    return true;
                }

                var username = credentialType.GetProperty("Username").GetValue(credential, null);
                if (username != null)
                {
                    GlobalVariables.DomainUser = username.ToString();
                }

                var password = credentialType.GetProperty("Password").GetValue(credential, null);
                if (password != null)
                {
                    GlobalVariables.DomainUserPassword = password.ToString();
                }

                // ProxyUri is set last, so it is assigned only after the user name and password
                // have been read without error.
                GlobalVariables.ProxyUri = string.Format("{0}:{1}", target, port);
            }
            catch
            {
                GlobalVariables.DomainUserPassword = string.Empty;
                GlobalVariables.DomainUser = string.Empty;
                GlobalVariables.ProxyUri = string.Empty;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Extracts zipFile into extractDir with a 7-Zip copy kept as 7zp.exe in the temp folder,
        /// written from the resources when absent. It returns true once the process exits, whatever
        /// its exit code, and false only when an exception is thrown, for example when the temp
        /// variable is unset and Path.Combine gets null.
        /// </summary>
        internal static bool UnZip(string zipFile, string extractDir)
        {
            try
            {
                var sevenZipPath = Path.Combine(Environment.GetEnvironmentVariable("temp"), "7zp.exe");
                if (!File.Exists(sevenZipPath))
                {
                    // sevenZipPath is rooted, so the Path.Combine inside WriteResourceToLocation
                    // keeps it unchanged.
                    ResourceOps.WriteResourceToLocation(Properties.Resources._7za, sevenZipPath);
                }

                // Now extract
                using (var p = new Process())
                {
                    var psi = new ProcessStartInfo();
                    psi.CreateNoWindow = true;
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    psi.FileName = sevenZipPath;
                    // -aoa overwrites existing files without prompting.
                    psi.Arguments = $"x \"{zipFile}\" -o\"{extractDir}\" -aoa";
                    p.StartInfo = psi;
                    p.Start();
                    // The call blocks until extraction ends, so extracted files are in place when
                    // true is returned.
                    p.WaitForExit();
                }
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Starts the file with its own folder as working directory and does not wait for it. A
        /// missing file or a failed start returns quietly. Disposing the Process object leaves the
        /// started program running.
        /// </summary>
        internal static void LaunchDemo(string demo)
        {
            if (!File.Exists(demo))
            {
                return;
            }

            try
            {
                using (var p = new Process())
                {
                    var psi = new ProcessStartInfo();
                    psi.WorkingDirectory = new FileInfo(demo).DirectoryName;
                    psi.FileName = demo;
                    p.StartInfo = psi;
                    p.Start();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// A missing key or a resource that is not a BitmapImage leaves bitmap null; the
        /// dereference throws and the method returns null with both sizes 0.
        /// </summary>
        internal static ImageBrush GetImageFromBitMap(string imgKey, out int pixelHeight, out int pixelWidth)
        {
            pixelHeight = 0;
            pixelWidth = 0;
            try
            {
                var bitmap = Application.Current.Resources[imgKey] as BitmapImage;
                pixelHeight = bitmap.PixelHeight;
                pixelWidth = bitmap.PixelWidth;
                return new ImageBrush { ImageSource = bitmap };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Accepts only an existing file named screenshot.png in any letter case. Anything else, or
        /// any exception, returns the "NoPrevImg" brush.
        /// </summary>
        internal static ImageBrush GetBitMapFromLocation(string imgPath)
        {
            try
            {
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                if (!string.IsNullOrEmpty(imgPath) && File.Exists(imgPath) && new FileInfo(imgPath).Name.ToLower() == "screenshot.png")
                {
                    bitmapImage.UriSource = new Uri(imgPath, UriKind.Absolute);
                    // With both decode sizes set, the image is decoded at exactly 450 by 100
                    // pixels whatever its aspect ratio, and Stretch.None then shows it at that
                    // size.
                    bitmapImage.DecodePixelWidth = 450;
                    bitmapImage.DecodePixelHeight = 100;
                    bitmapImage.CacheOption = BitmapCacheOption.Default;
                    bitmapImage.EndInit();
                    return new ImageBrush { ImageSource = bitmapImage, Stretch = Stretch.None };
                }
            }
            catch
            {
            }

            int height, width;
            return GetImageFromBitMap("NoPrevImg", out height, out width);
        }

        /// <summary>
        /// Same file rule as the other overload, but it reports the decoded pixel size. Example: a
        /// 900 by 600 screenshot with preview set decodes to 450 by 300, with the height scaled to
        /// keep the aspect ratio; without preview it stays 900 by 600.
        /// </summary>
        internal static ImageBrush GetBitMapFromLocation(string imgPath, bool preview, out int pixelHeight, out int pixelWidth)
        {
            pixelHeight = 0;
            pixelWidth = 0;
            try
            {
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                if (!string.IsNullOrEmpty(imgPath) && File.Exists(imgPath) && new FileInfo(imgPath).Name.ToLower() == "screenshot.png")
                {
                    bitmapImage.UriSource = new Uri(imgPath, UriKind.Absolute);
                    bitmapImage.CacheOption = BitmapCacheOption.Default;
                    if (preview)
                    {
                        bitmapImage.DecodePixelWidth = 450;
                    }
                    bitmapImage.EndInit();
                    pixelHeight = bitmapImage.PixelHeight;
                    pixelWidth = bitmapImage.PixelWidth;
                    return new ImageBrush { ImageSource = bitmapImage };
                }

                // The fallback fills both sizes from the "NoPrevImg" resource, or leaves them 0
                // when that lookup fails too.
                return GetImageFromBitMap("NoPrevImg", out pixelHeight, out pixelWidth);
            }
            catch
            {
                return GetImageFromBitMap("NoPrevImg", out pixelHeight, out pixelWidth);
            }
        }
    }
}
