/*
 * Root container holding the list of per-edition sample collections.
 */
using System.Collections.Generic;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Containers
{
    public class C1Samples
    {
        public List<EditionSamples> Samples { get; set; }
    }
}
