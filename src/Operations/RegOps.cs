/*
 * Finds sample folders, Visual Studio devenv.exe paths and the user's proxy setting by reading the
 * Windows registry and checking the file system. CheckIf64 decides whether HKLM lookups go through
 * SOFTWARE\Wow6432Node, judging by the first processor's Identifier. MiscOps.GetSamples reads its
 * folders from GetC1SampleDirectoriesFromRegistry. GetDevEnv caches each Visual Studio path in
 * GlobalVariables and makes the newest one found GlobalVariables.DevEnv. Most methods swallow
 * exceptions and return empty strings, false or the part of a list gathered so far.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using GrapeCity.Apps.Tools.SamplesExplorer.Variables;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Operations
{
    internal static class RegOps
    {
        /// <summary>
        /// Gathers sample folders in this order: HKLM uninstall entries, HKCU uninstall entries,
        /// the VelteNor DOCUMENTS value, the WIJMODOCUMENTS value, then the user's Documents
        /// folder. Each candidate must exist. Duplicates are dropped by exact, case-sensitive
        /// string comparison. Errors in one source are swallowed, so later sources still run.
        /// </summary>
        internal static List<string> GetC1SampleDirectoriesFromRegistry()
        {
            var retVal = new List<string>();

            // On a 64-bit machine the HKLM keys are read under SOFTWARE\Wow6432Node, for example
            // SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall.
            var currPath = "SOFTWARE" + (CheckIf64() ? @"\Wow6432Node" : "");

            RegistryKey uninstallKey;
            try
            {
                using (uninstallKey = Registry.LocalMachine.OpenSubKey(currPath + @"\Microsoft\Windows\CurrentVersion\Uninstall"))
                {
                    if (uninstallKey != null && uninstallKey.SubKeyCount > 0)
                    {
                        foreach (var item in uninstallKey.GetSubKeyNames()) // evry subkey in uninstall
                        {
                            // An entry that cannot be opened or read, or a DOCUMENTS path that
                            // cannot be combined, throws here; the inner catch skips just that entry.
                            try
                            {
                                using (var entryKey = uninstallKey.OpenSubKey(item))
                                {
                                    var publisher = entryKey.GetValue("Publisher")?.ToString();
                                    // The publisher must match exactly, letter case included.
                                    if (publisher == null || publisher != "GrapeCity, Inc.")
                                    {
                                        continue;
                                    }

                                    var docsPath = entryKey.GetValue("DOCUMENTS")?.ToString();
                                    // An empty value passes this test; combining it gives the
                                    // relative path "VelteNor Samples", which Directory.Exists
                                    // resolves against the current directory.
                                    if (docsPath == null)
                                    {
                                        continue;
                                    }

                                    // Example: DOCUMENTS "D:\Docs" becomes "D:\Docs\VelteNor
                                    // Samples".
                                    docsPath = Path.Combine(docsPath, "VelteNor Samples");
                                    if (!Directory.Exists(docsPath))
                                    {
                                        continue;
                                    }
                                    if (retVal.Contains(docsPath))
                                    {
                                        continue;
                                    }
                                    retVal.Add(docsPath);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                // The HKCU path never takes the Wow6432Node part.
                using (uninstallKey = Registry.CurrentUser.OpenSubKey("SOFTWARE" + @"\Microsoft\Windows\CurrentVersion\Uninstall"))
                {
                    if (uninstallKey != null && uninstallKey.SubKeyCount > 0)
                    {
                        foreach (var item in uninstallKey.GetSubKeyNames()) // evry subkey in uninstall
                        {
                            try
                            {
                                using (var entryKey = uninstallKey.OpenSubKey(item))
                                {
                                    var publisher = entryKey.GetValue("Publisher")?.ToString();
                                    if (publisher == null || publisher != "GrapeCity, Inc.")
                                    {
                                        continue;
                                    }

                                    var docsPath = entryKey.GetValue("DOCUMENTS")?.ToString();
                                    if (docsPath == null)
                                    {
                                        continue;
                                    }

                                    docsPath = Path.Combine(docsPath, "VelteNor Samples");
                                    if (!Directory.Exists(docsPath))
                                    {
                                        continue;
                                    }
                                    if (retVal.Contains(docsPath))
                                    {
                                        continue;
                                    }
                                    retVal.Add(docsPath);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                // Check two more places

                // Place #1: Registry Key: HKEY_LOCAL_MACHINE\SOFTWARE\VelteNor
                using (var c1Key = Registry.LocalMachine.OpenSubKey(currPath + @"\ComponentOne"))
                {
                    if (c1Key != null)
                    {
                        var docsPath = c1Key.GetValue("DOCUMENTS")?.ToString();
                        // Here an empty DOCUMENTS value is skipped, unlike in the uninstall scans
                        // above.
                        if (!string.IsNullOrEmpty(docsPath))
                        {
                            docsPath = Path.Combine(docsPath, "VelteNor Samples");
                            if (Directory.Exists(docsPath))
                            {
                                if (!retVal.Contains(docsPath))
                                {
                                    retVal.Add(docsPath);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Next
            // This path already ends in the samples folder, so it is added as is.
            var wijmoSamplesPath = GetWijmoSamplesFromRegistry();
            if (!string.IsNullOrEmpty(wijmoSamplesPath))
            {
                if (!retVal.Contains(wijmoSamplesPath))
                {
                    retVal.Add(wijmoSamplesPath);
                }
            }

            // Place #2: C:\Users\{UName}\Documents\VelteNor Samples
            try
            {
                // Personal is the user's Documents folder.
                var fpath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                fpath = Path.Combine(fpath, "VelteNor Samples");

                if (!Directory.Exists(fpath))
                {
                    // Returning here skips nothing, since this is the last source.
                    return retVal;
                }

                // This source counts only when at least one .sln exists somewhere below it; an
                // unreadable subfolder makes GetFiles throw and the catch drops this source.
                var solutionCount = Directory.GetFiles(fpath, "*.sln", SearchOption.AllDirectories).Length;
                if (solutionCount > 0)
                {
                    if (!retVal.Contains(fpath))
                    {
                        retVal.Add(fpath);
                    }
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Returns DOCUMENTS\VelteNor Samples from the ComponentOne key only when both the
        /// DOCUMENTS folder and that subfolder exist. Otherwise, or on any error, it returns "".
        /// </summary>
        internal static string GetC1SamplesFromRegistry()
        {
            try
            {
                // Registry Key: HKEY_LOCAL_MACHINE\SOFTWARE\VelteNor
                var currPath = "SOFTWARE" + (CheckIf64() ? @"\Wow6432Node" : "") + @"\ComponentOne";
                using (var c1Key = Registry.LocalMachine.OpenSubKey(currPath))
                {
                    if (c1Key != null)
                    {
                        var docsPath = c1Key.GetValue("DOCUMENTS")?.ToString();
                        if (docsPath != null && !string.IsNullOrEmpty(docsPath))
                        {
                            try
                            {
                                if (Directory.Exists(docsPath))
                                {
                                    docsPath = Path.Combine(docsPath, "VelteNor Samples");
                                    if (Directory.Exists(docsPath))
                                    {
                                        return docsPath;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Same lookup as GetC1SamplesFromRegistry but from the WIJMODOCUMENTS value, so the result
        /// already ends in "VelteNor Samples".
        /// </summary>
        internal static string GetWijmoSamplesFromRegistry()
        {
            try
            {
                // Registry Key: HKEY_LOCAL_MACHINE\SOFTWARE\VelteNor
                var currPath = "SOFTWARE" + (CheckIf64() ? @"\Wow6432Node" : "") + @"\ComponentOne";
                using (var c1Key = Registry.LocalMachine.OpenSubKey(currPath))
                {
                    if (c1Key != null)
                    {
                        var docsPath = c1Key.GetValue("WIJMODOCUMENTS")?.ToString();
                        if (docsPath != null && !string.IsNullOrEmpty(docsPath))
                        {
                            try
                            {
                                if (Directory.Exists(docsPath))
                                {
                                    docsPath = Path.Combine(docsPath, "VelteNor Samples");
                                    if (Directory.Exists(docsPath))
                                    {
                                        return docsPath;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Counts any Identifier without the text "x86" as 64-bit. A missing Identifier value
        /// throws here without being caught, and GetDevEnv and IsVs2017 call this outside any try.
        /// </summary>
        internal static bool CheckIf64()
        {
            var retVal = false;
            using (var hklm = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", false))
            {
                if (hklm == null)
                {
                    return false;
                }

                retVal = !hklm.GetValue("Identifier").ToString().Contains("x86");
            }
            return retVal;
        }

        /// <summary>
        /// wow6432Node receives the full VisualStudio key path, and vsver is a value name under
        /// SxS\VS7 such as "15.0". The value is an install folder, and the result is its
        /// Common7\IDE\devenv.exe when that file exists. A missing key or value throws inside the
        /// try and gives "".
        /// </summary>
        private static string GetDevEnvFromVS7(string wow6432Node, string vsver)
        {
            var retVal = string.Empty;

            using (var hklm = Registry.LocalMachine.OpenSubKey(wow6432Node + @"\SxS\VS7", false))
            {
                try
                {
                    retVal = Path.Combine(hklm.GetValue(vsver).ToString(), @"Common7\IDE");
                    if (!Directory.Exists(retVal))
                    {
                        return string.Empty;
                    }

                    var devEnv = Path.Combine(retVal, "devenv.exe");
                    return !File.Exists(devEnv) ? string.Empty : devEnv;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Scans the HKLM uninstall entries and returns the first entry's
        /// InstallLocation\Common7\IDE\devenv.exe that exists. The entry's DisplayName must hold
        /// "Visual", "Studio" and "2019" as separate, case-sensitive words. If none qualifies, or
        /// on any error, it returns "".
        /// </summary>
        private static string GetDevEnv2019()
        {
            var retVal = string.Empty;

            try
            {
                var currPath = CheckIf64() ? @"SOFTWARE\Wow6432Node" : "SOFTWARE";
                using (var uninstallKey = Registry.LocalMachine.OpenSubKey(currPath + @"\Microsoft\Windows\CurrentVersion\Uninstall"))
                {
                    if (uninstallKey == null || uninstallKey.SubKeyCount == 0)
                    {
                        return retVal;
                    }

                    foreach (var item in uninstallKey.GetSubKeyNames()) // evry subkey in uninstall
                    {
                        try
                        {
                            using (var key = uninstallKey.OpenSubKey(item))
                            {
                                var name = key.GetValue("DisplayName")?.ToString();

                                if (string.IsNullOrEmpty(name))
                                {
                                    continue;
                                }

                                // Split with no arguments splits on whitespace, so "Visual Studio
                                // Community 2019" matches but "VisualStudio2019" does not.
                                var sub = name.Split();
                                if (!sub.Contains("Visual") || !sub.Contains("Studio") || !sub.Contains("2019"))
                                {
                                    continue;
                                }

                                var val = key.GetValue("InstallLocation")?.ToString();
                                if (string.IsNullOrEmpty(val))
                                {
                                    continue;
                                }

                                if (!Directory.Exists(val))
                                {
                                    continue;
                                }

                                val = Path.Combine(new[] { val, "Common7", "IDE", "devenv.exe" });

                                if (File.Exists(val))
                                {
                                    return val;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }

            return retVal;
        }

        internal static bool IsVs2017()
        {
            var curr = CheckIf64() ? @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio" : @"SOFTWARE\Microsoft\VisualStudio";

            // Version "15.0" in the VS7 key is the one GetDevEnv also stores as VS2017.
            var tmpPth = GetDevEnvFromVS7(curr, "15.0");
            if (!string.IsNullOrEmpty(tmpPth))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the HKCU key named by the INTERNETSETTINGSREG string resource. When ProxyEnable is
        /// non-zero it splits ProxyServer on ':'. Example: "proxyhost:8080" gives "proxyhost" and
        /// 8080. A value without a colon, or a port part that int.Parse rejects, throws and returns
        /// false.
        /// </summary>
        internal static bool CheckIfProxy(out string proxyUrl, out int proxyPort)
        {
            proxyUrl = "";
            proxyPort = 0;

            try
            {
                // If the resource lookup yields null, OpenSubKey throws and the catch returns
                // false.
                using (var internetSettingsKey = Registry.CurrentUser.OpenSubKey(ResourceOps.GetString("INTERNETSETTINGSREG"), false))
                {
                    if (internetSettingsKey == null)
                    {
                        return false;
                    }
                    // A missing ProxyEnable value reads as null, which Convert.ToBoolean turns
                    // into false.
                    if (!Convert.ToBoolean(internetSettingsKey.GetValue("ProxyEnable")))
                    {
                        return false;
                    }
                    var url = internetSettingsKey.GetValue("ProxyServer").ToString().Split(':');
                    proxyUrl = url[0];
                    proxyPort = int.Parse(url[1]);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Each version is read from GlobalVariables when already set, otherwise looked up and
        /// stored there. VS7 value names 10.0, 11.0, 12.0, 14.0 and 15.0 give 2010 to 2017, and
        /// 2019 comes from the uninstall scan. An empty result is stored too, so a version not
        /// found is looked up again on every call.
        /// </summary>
        internal static void GetDevEnv(out string vs2010, out string vs2012, out string vs2013, out string vs2015, out string vs2017, out string vs2019)
        {
            vs2010 = vs2012 = vs2013 = vs2015 = vs2017 = vs2019 = "";
            var curr = CheckIf64() ? @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio" : @"SOFTWARE\Microsoft\VisualStudio";

            if (!string.IsNullOrEmpty(GlobalVariables.VS2010))
            {
                vs2010 = GlobalVariables.VS2010;
            }
            else
            {
                var tmpPth = GetDevEnvFromVS7(curr, "10.0");
                GlobalVariables.VS2010 = tmpPth;
                vs2010 = tmpPth;
            }

            if (!string.IsNullOrEmpty(GlobalVariables.VS2012))
            {
                vs2012 = GlobalVariables.VS2012;
            }
            else
            {
                var tmpPth = GetDevEnvFromVS7(curr, "11.0");
                GlobalVariables.VS2012 = tmpPth;
                vs2012 = tmpPth;
            }

            if (!string.IsNullOrEmpty(GlobalVariables.VS2013))
            {
                vs2013 = GlobalVariables.VS2013;
            }
            else
            {
                var tmpPth = GetDevEnvFromVS7(curr, "12.0");
                GlobalVariables.VS2013 = tmpPth;
                vs2013 = tmpPth;
            }

            if (!string.IsNullOrEmpty(GlobalVariables.VS2015))
            {
                vs2015 = GlobalVariables.VS2015;
            }
            else
            {
                var tmpPth = GetDevEnvFromVS7(curr, "14.0");
                GlobalVariables.VS2015 = tmpPth;
                vs2015 = tmpPth;
            }

            if (!string.IsNullOrEmpty(GlobalVariables.VS2017))
            {
                vs2017 = GlobalVariables.VS2017;
            }
            else
            {
                var tmpPth = GetDevEnvFromVS7(curr, "15.0");
                GlobalVariables.VS2017 = tmpPth;
                vs2017 = tmpPth;
            }

            if (!string.IsNullOrEmpty(GlobalVariables.VS2019))
            {
                vs2019 = GlobalVariables.VS2019;
            }
            else
            {
                var tmpPth = GetDevEnv2019();
                GlobalVariables.VS2019 = tmpPth;
                vs2019 = tmpPth;
            }

            // The newest version found wins; when none is found, DevEnv keeps its previous value.
            if (!string.IsNullOrEmpty(vs2019))
            {
                GlobalVariables.DevEnv = vs2019;
            }
            else if (!string.IsNullOrEmpty(vs2017))
            {
                GlobalVariables.DevEnv = vs2017;
            }
            else if (!string.IsNullOrEmpty(vs2015))
            {
                GlobalVariables.DevEnv = vs2015;
            }
            else if (!string.IsNullOrEmpty(vs2013))
            {
                GlobalVariables.DevEnv = vs2013;
            }
            else if (!string.IsNullOrEmpty(vs2012))
            {
                GlobalVariables.DevEnv = vs2012;
            }
            else if (!string.IsNullOrEmpty(vs2010))
            {
                GlobalVariables.DevEnv = vs2010;
            }
        }

        /// <summary>
        /// Returns the raw DOCUMENTS value without checking that the folder exists, or "" when the
        /// key or value is missing or reading fails.
        /// </summary>
        internal static string GetMyDocumentsFromRegistry()
        {
            try
            {
                var currPath = "SOFTWARE" + (CheckIf64() ? @"\Wow6432Node" : "") + @"\ComponentOne";
                using (var c1Key = Registry.LocalMachine.OpenSubKey(currPath))
                {
                    return c1Key?.GetValue("DOCUMENTS")!=null ? c1Key.GetValue("DOCUMENTS").ToString() : "";
                }
            }
            catch
            {
            }

            return "";
        }
    }
}
