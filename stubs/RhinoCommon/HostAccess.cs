// Lets the example host (stubs/RhinoHost) do Rhino's part: load plug-ins, run commands, start skins.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RhinoHost")]
