/*
 * Provides registry and folder fixtures to the tests that derive from TestRegistry. Each uninstall
 * entry and temporary folder a test creates is recorded. Dispose deletes them all, and xUnit calls
 * it after every test on the instance it made for that test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Tests
{
    /// <summary>
    /// The tests that write Mono's registry run one at a time.
    /// </summary>
    [CollectionDefinition("Registry", DisableParallelization = true)]
    public class RegistryCollection
    {
    }

    /// <summary>
    /// Uninstall entries and folders written by a test, deleted when it ends.
    /// </summary>
    public class TestRegistry : IDisposable
    {
        /// <summary>
        /// The uninstall key path the code under test reads, used under either hive.
        /// </summary>
        internal const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// Each entry keeps its hive together with its path, so Dispose deletes it from
        /// LocalMachine or CurrentUser, wherever it was written.
        /// </summary>
        private readonly List<Tuple<RegistryKey, string>> _keys = new List<Tuple<RegistryKey, string>>();
        private readonly List<string> _dirs = new List<string>();

        internal void AddUninstallEntry(RegistryKey root, string name, IDictionary<string, string> values)
        {
            var keyPath = UninstallKey + @"\" + name;
            // The path is recorded before the key is created, so the key is still removed if
            // setting a value throws.
            _keys.Add(Tuple.Create(root, keyPath));
            using (var key = root.CreateSubKey(keyPath))
            {
                foreach (var value in values)
                {
                    key.SetValue(value.Key, value.Value);
                }
            }
        }

        internal string NewDirectory()
        {
            // A GUID in N format is 32 hex digits with no dashes, which gives a new folder name
            // under the temp path.
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            _dirs.Add(dir);
            return dir;
        }

        public void Dispose()
        {
            foreach (var key in _keys)
            {
                // Passing false skips keys that are already gone instead of throwing.
                key.Item1.DeleteSubKeyTree(key.Item2, false);
            }
            foreach (var dir in _dirs)
            {
                // The recursive delete also removes everything the test wrote inside the folder.
                Directory.Delete(dir, true);
            }
        }
    }
}
