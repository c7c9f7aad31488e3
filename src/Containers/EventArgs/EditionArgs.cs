/*
 * Event data carrying an edition's XML element plus its sample and demo JSON arrays.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Xml.Linq;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Containers.EventArgs
{
    public class EditionArgs : System.EventArgs
    {
        public XElement Edition { get; set; }
        public JArray Samples { get; set; }
        public JArray Demos { get; set; }
    }
}
