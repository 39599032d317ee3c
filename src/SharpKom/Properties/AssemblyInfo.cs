using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("SharpKOM")]
[assembly: AssemblyDescription("A LysKOM client")]
[assembly: AssemblyProduct("SharpKOM")]
[assembly: AssemblyCopyright("2007-2009 The SharpKOM developers")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("0.9.0.0")]
[assembly: AssemblyFileVersion("0.9.0.0")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SharpKom.Tests")]
