// The add-in assembly's id: the batch manager scans only the assemblies it lists (BatchInfoHost).
[assembly: System.Runtime.InteropServices.Guid("f2a7ba0e-6607-40f4-8e8c-c33f2694277f")]
