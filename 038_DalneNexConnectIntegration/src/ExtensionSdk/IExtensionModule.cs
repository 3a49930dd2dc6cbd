using DalneNex.Connect.Extension.Data;

namespace DalneNex.Connect.Extension.Interfaces
{
    /// <summary>
    /// An extension module: a DLL in the Extensions folder holds one or more classes implementing
    /// this with a parameterless constructor. Connect adds a ribbon panel per module.
    /// </summary>
    public interface IExtensionModule
    {
        ModuleInfo Info { get; }

        /// <summary>Called once when Connect starts the module; false stops the module.</summary>
        bool Initialize(params object[] args);
    }
}
