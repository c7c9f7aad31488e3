/*
 * Checks that JsonConvertOps.GetWritableSamples turns an object graph of editions, groups and
 * samples into JSON whose property names match the object properties. It builds a graph with one
 * edition, one group and one sample, parses the output back and reads each level by name.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using GrapeCity.Apps.Tools.SamplesExplorer.Containers;
using GrapeCity.Apps.Tools.SamplesExplorer.Operations;
using Xunit;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Tests
{
    public class JsonConvertOpsTests
    {
        [Fact]
        public void GetWritableSamples_GivesJsonOfEditionsGroupsAndSamples()
        {
            var c1Samples = new C1Samples
            {
                Samples = new List<EditionSamples>
                {
                    new EditionSamples
                    {
                        Edition = "WPF",
                        SampleGroups = new List<SampleGroup>
                        {
                            new SampleGroup { Group = "Grids", Samples = new List<Sample> { new Sample { SampleName = "Paging", ID = "1" } } }
                        }
                    }
                }
            };

            // JArray.Parse throws unless the root of the output is a JSON array, so this line
            // alone checks that the editions list is written as an array.
            var json = JArray.Parse(JsonConvertOps.GetWritableSamples(c1Samples.Samples));

            Assert.Equal("WPF", json[0]["Edition"].ToString());
            Assert.Equal("Grids", json[0]["SampleGroups"][0]["Group"].ToString());
            Assert.Equal("Paging", json[0]["SampleGroups"][0]["Samples"][0]["SampleName"].ToString());
            Assert.Equal("1", json[0]["SampleGroups"][0]["Samples"][0]["ID"].ToString());
        }
    }
}
