/*
 * Tests how RegOps reads uninstall entries from the registry. GetC1SampleDirectoriesFromRegistry
 * keeps only the entries whose Publisher matches and joins their DOCUMENTS value with the samples
 * folder name. GetDevEnv builds the devenv.exe path from an entry's InstallLocation. The entries
 * and folders come from TestRegistry and are deleted after each test.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using GrapeCity.Apps.Tools.SamplesExplorer.Operations;
using GrapeCity.Apps.Tools.SamplesExplorer.Variables;
using Xunit;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Tests
{
    [Collection("Registry")]
    public class RegOpsTests : TestRegistry
    {
        [Fact]
        public void SampleDirectories_ComeFromThePublishersUninstallEntries()
        {
            var ours = NewDirectory();
            var theirs = NewDirectory();
            // Both folders contain the samples folder, so only the Publisher value separates the
            // entry that is kept from the one that is dropped.
            Directory.CreateDirectory(Path.Combine(ours, "VelteNor Samples"));
            Directory.CreateDirectory(Path.Combine(theirs, "VelteNor Samples"));
            AddUninstallEntry(Registry.CurrentUser, "SamplesExplorerTestOurs", new Dictionary<string, string> { { "Publisher", "GrapeCity, Inc." }, { "DOCUMENTS", ours } });
            AddUninstallEntry(Registry.CurrentUser, "SamplesExplorerTestTheirs", new Dictionary<string, string> { { "Publisher", "Another Publisher" }, { "DOCUMENTS", theirs } });

            var dirs = RegOps.GetC1SampleDirectoriesFromRegistry();

            // Contains is used rather than equality because the method reads the whole uninstall
            // key, where other entries may add folders.
            Assert.Contains(Path.Combine(ours, "VelteNor Samples"), dirs);
            Assert.DoesNotContain(Path.Combine(theirs, "VelteNor Samples"), dirs);
        }

        [Fact]
        public void GetDevEnv_FindsVisualStudio2019FromItsUninstallEntry()
        {
            var install = NewDirectory();
            // devenv.exe is expected under Common7\IDE of the InstallLocation, and it is written
            // so that a real file sits at that path.
            var devEnv = Path.Combine(install, "Common7", "IDE", "devenv.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(devEnv));
            File.WriteAllText(devEnv, "");
            // Written under LocalMachine, whereas the sample folder entries go under CurrentUser.
            AddUninstallEntry(Registry.LocalMachine, "SamplesExplorerTestVS", new Dictionary<string, string> { { "DisplayName", "Visual Studio Community 2019" }, { "InstallLocation", install } });
            // Clearing every stored path first means the values asserted below can only come from
            // this call.
            GlobalVariables.DevEnv = GlobalVariables.VS2010 = GlobalVariables.VS2012 = GlobalVariables.VS2013 = GlobalVariables.VS2015 = GlobalVariables.VS2017 = GlobalVariables.VS2019 = null;

            string vs2010, vs2012, vs2013, vs2015, vs2017, vs2019;
            RegOps.GetDevEnv(out vs2010, out vs2012, out vs2013, out vs2015, out vs2017, out vs2019);

            Assert.Equal(devEnv, vs2019);
            // GetDevEnv also stores the path in GlobalVariables.DevEnv, which EditionMainPage uses
            // to open solutions.
            Assert.Equal(devEnv, GlobalVariables.DevEnv);
        }
    }
}
