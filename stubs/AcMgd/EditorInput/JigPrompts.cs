// Stand-in for the AutoCAD .NET API (host not available here): what a jig's sampler asks for: here the point answered for this drag.
namespace Autodesk.AutoCAD.EditorInput
{
    public class JigPrompts
    {
        private readonly PromptPointResult answer;

        internal JigPrompts(PromptPointResult answer) { this.answer = answer; }

        public PromptPointResult AcquirePoint(JigPromptPointOptions options) => answer;
    }
}
