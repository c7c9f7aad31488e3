/*
 * Static, app-wide mutable state shared between pages: the parsed JSON arrays of samples and
 * demos, development-environment paths for each Visual Studio version, proxy credentials, the
 * chosen editions, and the current search text and sample number.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using GrapeCity.Apps.Tools.SamplesExplorer.Containers.EventArgs;


namespace GrapeCity.Apps.Tools.SamplesExplorer.Variables
{
    static class GlobalVariables
    {
        #region ---------- internal members ----------
        /// <summary>
        /// These auto-properties stay null until something assigns them.
        /// </summary>
        internal static JArray Samples { get; set; }
        internal static JArray Demos { get; set; }
        internal static string DevEnv { get; set; }
        internal static string VS2010 { get; set; }
        internal static string VS2012 { get; set; }
        internal static string VS2013 { get; set; }
        internal static string VS2015 { get; set; }
        internal static string VS2017 { get; set; }
        internal static string VS2019 { get; set; }
        /// <summary>
        /// Unlike the properties above, these fields start empty or zero rather than null.
        /// </summary>
        internal static string ProxyUri = "";
        internal static string DomainUser = "";
        internal static string DomainUserPassword = "";
        internal static List<EditionArgs> SampledEditions = new List<EditionArgs>();
        internal static string SearchText = "";
        internal static int SampleNumber = 0;
        #endregion
    }
}
