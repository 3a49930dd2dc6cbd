// The add-in assembly's id: the batch host scans for batchable features only the assemblies whose id it lists
// (BatchInfoHost), and it lists this one first.
[assembly: System.Runtime.InteropServices.Guid("f2a7ba0e-6607-40f4-8e8c-c33f2694277f")]
