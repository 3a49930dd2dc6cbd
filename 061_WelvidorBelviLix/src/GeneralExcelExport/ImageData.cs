/*
 * Holds one picture with the row and column it is placed at and a scale factor.
 */
using System.Drawing;



namespace Welvidor.BelviLix.GeneralExcelExport
{
	internal class ImageData
	{
        public Image image;
        public int RowPos;
        public int ColPos;
        public double Scale;
	}
}
