/*
 * Event data identifying a clicked sample by its ID string.
 */
using System;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Containers.EventArgs
{
    public class SampleClickArg : System.EventArgs
    {
        public string SampleID { get; set; }
    }
}
