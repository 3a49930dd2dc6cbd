using System;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Base for drive components such as NetVariableSpeedDrive.
    /// </summary>
    [Serializable]
    [KnownType("DerivedTypes")]
    public abstract class VariableSpeedDriveComponent : NetComponent
    {
        protected VariableSpeedDriveComponent()
        {
        }
        /// <summary>
        /// Returns the drive subclasses as the known types
        /// for this base.
        /// </summary>
        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(VariableSpeedDriveComponent), Assembly.GetExecutingAssembly()).ToArray();
        }
    }
}
