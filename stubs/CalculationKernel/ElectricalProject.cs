// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.Kernel.ExportNeutralFile.Data
{
    /// <summary>The project part of a neutral file.</summary>
    public class ElectricalProject
    {
        public string Name { get; set; } = string.Empty;
    }
}
