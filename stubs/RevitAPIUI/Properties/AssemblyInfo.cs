// Stand-in for the Revit UI API: lets the host runner reach the stand-in's ribbon, log and pick list.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RevitHost")]
