/*
 * Event data carrying a width and height pair as doubles.
 */
using System;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Containers.EventArgs
{
    public class EditionWidthArgs : System.EventArgs
    {
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
