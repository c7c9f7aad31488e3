/*
 * Tests how MiscOps reads sample metadata from readme files and from registered documents folders.
 * GetSampleDetails splits a readme at its blank lines into name, description and details.
 * GetSamples walks each documents folder named by an uninstall entry with the expected publisher
 * and merges the editions it finds into GlobalVariables.Samples. The registry entries and
 * temporary folders are written through TestRegistry and removed when each test ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using GrapeCity.Apps.Tools.SamplesExplorer.Operations;
using GrapeCity.Apps.Tools.SamplesExplorer.Variables;
using Xunit;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Tests
{
    [Collection("Registry")]
    public class MiscOpsTests : TestRegistry
    {
        [Fact]
        public void GetSampleDetails_ReadsNameDescriptionAndDetails()
        {
            var readme = Path.Combine(NewDirectory(), "readme.txt");
            // The readme holds the name, a blank line, the description, a blank line and then the
            // remaining lines. Those remaining lines come back joined with Environment.NewLine as
            // the details.
            File.WriteAllLines(readme, new[] { "Paging", "", "Pages a grid.", "", "First detail.", "Second detail." });

            string name, description, details, text;
            MiscOps.GetSampleDetails(readme, out name, out description, out details, out text);

            Assert.Equal("Paging", name);
            Assert.Equal("Pages a grid.", description);
            Assert.Equal("First detail." + Environment.NewLine + "Second detail.", details);
        }

        [Fact]
        public void GetSampleDetails_OfAnEmptyReadmeIsEmpty()
        {
            var readme = Path.Combine(NewDirectory(), "readme.txt");
            File.WriteAllText(readme, "");

            string name, description, details, text;
            MiscOps.GetSampleDetails(readme, out name, out description, out details, out text);

            // String concatenation treats null as empty, so this passes whether each output is
            // empty or null.
            Assert.Equal("", name + description + details + text);
        }

        [Fact]
        public void GetSamples_GathersEditionsGroupsAndSamplesOfTheRegisteredFolders()
        {
            var first = NewDirectory();
            var second = NewDirectory();
            // A sample sits at documents, samples folder, edition, group, sample name, with one
            // subfolder per language holding the name's .sln. Alpha is written in both folders and
            // Beta in one, so the editions from both folders must be merged.
            var sampleDir = WriteSample(first, @"Alpha/Grids/Paging", "Paging", "CS", "VB");
            WriteSample(first, @"Beta/Charts/Pie", "Pie", "CS");
            WriteSample(second, @"Alpha/Input/Mask", "Mask", "TS");
            // This sample folder has a solution but no readme.txt. The three IDs counted below
            // show that it is not gathered.
            Directory.CreateDirectory(Path.Combine(first, "VelteNor Samples", "Alpha", "Grids", "NoReadme", "CS"));
            File.WriteAllText(Path.Combine(first, "VelteNor Samples", "Alpha", "Grids", "NoReadme", "CS", "NoReadme.sln"), "");
            AddUninstallEntry(Registry.CurrentUser, "SamplesExplorerTestFirst", new Dictionary<string, string> { { "Publisher", "GrapeCity, Inc." }, { "DOCUMENTS", first } });
            AddUninstallEntry(Registry.CurrentUser, "SamplesExplorerTestSecond", new Dictionary<string, string> { { "Publisher", "GrapeCity, Inc." }, { "DOCUMENTS", second } });

            MiscOps.GetSamples();

            var alpha = GlobalVariables.Samples.Single(e => e["Edition"].ToString() == "Alpha");
            Assert.Single(GlobalVariables.Samples, e => e["Edition"].ToString() == "Beta");
            // OrderBy makes the check ignore group order. Grids comes from the first folder and
            // Input from the second, and both end up under the one Alpha edition.
            Assert.Equal(new[] { "Grids", "Input" }, alpha["SampleGroups"].Select(g => g["Group"].ToString()).OrderBy(g => g));
            var paging = alpha["SampleGroups"].Single(g => g["Group"].ToString() == "Grids")["Samples"].Single();
            Assert.Equal("Paging", paging["SampleName"].ToString());
            Assert.Equal("Paging description.", paging["Description"].ToString());
            Assert.Equal("Paging details.", paging["DetailedDescription"].ToString());
            Assert.Equal(Path.Combine(sampleDir, "readme.txt"), paging["ReadMe"].ToString());
            Assert.Equal(Path.Combine(sampleDir, "screenshot.png"), paging["PreviewImage"].ToString());
            Assert.Equal(Path.Combine(sampleDir, "CS", "Paging.sln"), paging["CSSolution"].ToString());
            Assert.Equal(Path.Combine(sampleDir, "VB", "Paging.sln"), paging["VBSolution"].ToString());
            // Both keys must be present, because indexing a missing key gives null and ToString
            // would then throw. Joining the two values shows that both are blank.
            Assert.Equal("", paging["JSSolution"].ToString() + paging["TSSolution"].ToString());
            Assert.Equal(sampleDir, paging["SampleDir"].ToString());
            Assert.Equal("Grids", paging["GroupName"].ToString());

            var ids = GlobalVariables.Samples.SelectTokens("$[*].SampleGroups[*].Samples[*]").Select(s => s["ID"].ToString()).ToList();
            Assert.Equal(3, ids.Count);
            // Paging, Pie and Mask each get a non-empty ID, and no two IDs are the same.
            Assert.Equal(3, ids.Distinct().Count(id => !string.IsNullOrEmpty(id)));
        }

        /// <summary>
        /// Writes a sample folder with its readme, screenshot and one solution per language.
        /// </summary>
        private static string WriteSample(string documents, string path, string name, params string[] languages)
        {
            // Builds the layout that GetSamples reads: readme lines of name, blank, description,
            // blank, details, and an empty screenshot.png beside them.
            var sampleDir = Path.Combine(documents, "VelteNor Samples", path);
            Directory.CreateDirectory(sampleDir);
            File.WriteAllLines(Path.Combine(sampleDir, "readme.txt"), new[] { name, "", name + " description.", "", name + " details." });
            File.WriteAllText(Path.Combine(sampleDir, "screenshot.png"), "");
            foreach (var language in languages)
            {
                Directory.CreateDirectory(Path.Combine(sampleDir, language));
                File.WriteAllText(Path.Combine(sampleDir, language, name + ".sln"), "");
            }
            return sampleDir;
        }
    }
}
