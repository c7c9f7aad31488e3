/*
 * A named group of samples, between EditionSamples and Sample.
 */
using System.Collections.Generic;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Containers
{
    public class SampleGroup
    {
        public string Group { get; set; }
        public List<Sample> Samples { get; set; }
    }
}
