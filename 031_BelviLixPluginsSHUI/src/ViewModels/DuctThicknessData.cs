/*
 * Holds one row of a duct thickness table: a shape code, a diameter range, a wall thickness, and
 * two display strings built from them. Both filled constructors set all six properties, either
 * from arguments or from an XMLDuctThicknessItem. The display strings are computed only at
 * construction, so later changes to Shape or the diameters do not update them.
 */
using System.Text;
using QuanoZo;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    class DuctThicknessData
    {
        /// <summary>
        /// Leaves both strings null and all numbers zero.
        /// </summary>
        public DuctThicknessData()
        { 
        }

        public DuctThicknessData(int shape, int minDiameter, int maxDiameter, double thickness)
        {
            Shape = shape;
            MinDiameter = minDiameter;
            MaxDiameter = maxDiameter;
            Thickness = thickness;
            // For example, 100 and 200 give "(100,200]".
            DiameterString = "(" + minDiameter + "," + maxDiameter + "]";
            ShapeString = ConvertShapeString(shape);
        }

        public DuctThicknessData(XMLDuctThicknessItem ductThickItem)
        {
            Shape = ductThickItem.Shape;
            MinDiameter = ductThickItem.MinDiameter;
            MaxDiameter = ductThickItem.MaxDiameter;
            Thickness = ductThickItem.Thickness;
            DiameterString = "(" + ductThickItem.MinDiameter + "," + ductThickItem.MaxDiameter + "]";
            ShapeString = ConvertShapeString(ductThickItem.Shape);
        }

        private string ConvertShapeString(int shape)
        {
            string strShape = "";
            System.Resources.ResourceManager mgr = BrabeRex.SHCommonSettings.SHResourceManager;
            // 0 gives the round label, 1 the rectangular label, and any other value, negatives
            // included, the oval label. The text comes from the shared resource manager.
            if (shape == 0)
                strShape = mgr.GetString("UI_RoundDuct");
            else if (shape == 1)
                strShape = mgr.GetString("UI_RectangularDuct");
            else
                strShape = mgr.GetString("UI_OvalDuct");

            return strShape;
        }

        /// <summary>
        /// Shape
        /// </summary>
        public int Shape { set; get; }

        /// <summary>
        /// Shape
        /// </summary>
        public string ShapeString { set; get; }
 
        /// <summary>
        /// MinDiameter.
        /// </summary>
        public int MinDiameter { set; get; }

        /// <summary>
        /// MaxDiameter.
        /// </summary>
        public int MaxDiameter { set; get; }

        /// <summary>
        /// DiameterString.
        /// </summary>
        public string DiameterString { set; get; }

        /// <summary>
        /// Thickness
        /// </summary>
        public double Thickness { set; get; }

    }
}
