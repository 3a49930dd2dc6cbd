// The plug-in's jobs run through internal classes (SLDGenerator, the SLD components); the tests reach them here.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("JaldeMexEAP.Tests")]
