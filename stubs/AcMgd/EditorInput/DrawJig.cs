// Stand-in for the AutoCAD .NET API (host not available here): a drag that the plug-in draws itself.
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.EditorInput
{
    public abstract class DrawJig
    {
        protected internal abstract SamplerStatus Sampler(JigPrompts prompts);
        protected internal abstract bool WorldDraw(WorldDraw draw);
    }
}
