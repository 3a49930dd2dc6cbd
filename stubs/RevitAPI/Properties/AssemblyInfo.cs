// Stand-in for the Revit API: lets the stand-in UI assembly and the host runner reach the model's internals.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RevitAPIUI")]
[assembly: InternalsVisibleTo("RevitHost")]
