using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Samples Explorer")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("GrapeCity, Inc.")]
[assembly: AssemblyProduct("Samples Explorer")]
[assembly: AssemblyCopyright("GrapeCity, Inc. 2008-2020")]
[assembly: AssemblyTrademark("GrapeCity, Inc.")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion("2019.1.1.3")]
[assembly: AssemblyFileVersion("2019.1.1.3")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.

[assembly: ComVisible(false)]

[assembly: InternalsVisibleTo("SamplesExplorer.Tests")]

// On Windows, the following GUID is for the ID of the typelib if this
// project is exposed to COM

[assembly: Guid("59d8801a-2d04-4334-a09a-f5189d513b61")]
