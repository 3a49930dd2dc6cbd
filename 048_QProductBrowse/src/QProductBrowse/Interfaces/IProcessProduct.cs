using System.Drawing;
using MagiQpdSrv;
using QProductBrowse.Common;

namespace QProductBrowse.Interfaces
{
    /// <summary>
    /// A product with processes: its diagrams and the operation point of each process.
    /// </summary>
    public interface IProcessProduct
    {
        bool hasSoundData(processId process);

        bool getTechDiagram(processId process, out CDiagram diagram, out Image diagramPng, Size diagramSize);

        bool getSoundGraph(processId process, out Image soundPng, Size soundSize);

        void setOperationPoint(processId process, int x, int y, Size diagramSize, float? adjustment);

        void setAdjustedOperationPoint(processId process, float qv_ls, float? adjustment);

        bool getOperationPoint(processId process, out COperationPoint op);
    }
}
