/*
 * Pairs an edition name with that edition's list of sample groups.
 */
using System.Collections.Generic;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Containers
{
    public class EditionSamples
    {
        public string Edition { get; set; }
        public List<SampleGroup> SampleGroups { get; set; }
    }
}
