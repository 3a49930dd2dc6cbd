// Stand-in for the AutoCAD .NET API (host not available here): the options of an entity prompt: the classes it accepts and the message for others.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptEntityOptions : PromptOptions
    {
        private readonly List<Type> allowed = new List<Type>();

        public PromptEntityOptions(string message) : base(message) { }

        internal string RejectMessage { get; private set; } = "";

        public void SetRejectMessage(string message) { RejectMessage = message; }

        public void AddAllowedClass(Type type, bool exactMatch) => allowed.Add(type);

        internal bool Allows(Type type) => allowed.Count == 0 || allowed.Any(t => t.IsAssignableFrom(type));
    }
}
