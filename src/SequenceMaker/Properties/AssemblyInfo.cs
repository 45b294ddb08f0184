using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General information about the assembly.
[assembly: AssemblyTitle("SequenceMaker")]
[assembly: AssemblyDescription("Runs instrument-control sequences written in worksheet cells")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("SequenceMaker")]
[assembly: AssemblyCopyright("Copyright © 2024")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Types are hidden from COM unless they say otherwise;
// ExportFunctions and its parameter classes do.
[assembly: ComVisible(false)]

// The ID of the type library when the add-in is exposed to COM.
[assembly: Guid("6f1d3c52-8a4e-4b7a-9d2f-3e5b7c9a1d04")]

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("SequenceMaker.Tests")]
