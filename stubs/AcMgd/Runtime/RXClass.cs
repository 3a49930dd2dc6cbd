// Stand-in for the AutoCAD .NET API (host not available here): the runtime class of a database object.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Runtime
{
    public class RXClass
    {
        private static readonly Dictionary<Type, RXClass> classes = new Dictionary<Type, RXClass>();

        private RXClass(Type type) { Name = type.Name; }

        public string Name { get; }

        internal static RXClass GetClass(Type type)
        {
            if (type == null) return null;
            if (!classes.TryGetValue(type, out RXClass c)) classes[type] = c = new RXClass(type);
            return c;
        }
    }
}
