// Stand-in for the AutoCAD .NET API (host not available here): names, at assembly level, a class whose command methods the host registers.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class CommandClassAttribute : Attribute
    {
        public Type Type { get; }

        public CommandClassAttribute(Type type) { Type = type; }
    }
}
