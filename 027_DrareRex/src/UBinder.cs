/*
 * Resolves every type during binary deserialization from the assembly that defines
 * SHFamilyProperty, ignoring the assembly name in the stream; a type name not found there yields
 * null.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using BrabeRex;

namespace DrareRex
{
    sealed class UBinder : SerializationBinder
    {
        public sealed override Type BindToType(string assemblyName, string typeName)
        {
            Type typeToDeserialize = null;

            Type baseClassType = typeof(SHFamilyProperty);

            System.Reflection.Assembly commonDataAssembly = baseClassType.Assembly;
            string commonData = $"{typeName}, {commonDataAssembly.FullName}";
            typeToDeserialize = System.Type.GetType(commonData);

            return typeToDeserialize;
        }
    }
}
