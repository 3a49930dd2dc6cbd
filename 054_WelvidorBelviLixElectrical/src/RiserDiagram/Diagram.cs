namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    using System.Collections.Generic;
    using Autodesk.Revit.DB;

    /// <summary>
    /// The plain riser diagram: the figures added to it, drawn in the order they were added.
    /// </summary>
    public class Diagram : IDiagram
    {
        private readonly List<IDiagramFigure> figures = new List<IDiagramFigure>();

        public IEnumerable<IDiagramFigure> Figures => figures;

        public void AddFigure(IDiagramFigure figure)
        {
            figures.Add(figure);
        }

        public void Draw(View v)
        {
            foreach (IDiagramFigure figure in figures)
            {
                figure.Draw(v);
            }
        }
    }
}
