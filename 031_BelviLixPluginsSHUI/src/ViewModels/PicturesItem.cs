/*
 * Holds the seven images shown for one element, keyed by their role. Items are built either in one
 * go through the constructor or one picture at a time through the setters, which leaves any
 * picture not supplied as null.
 */
using System.Windows.Media.Imaging;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    class PicturesItem
    {
        public PicturesItem()
        {

        }

        /// <summary>
        /// Each argument fills the property of the same role. Any argument may be null.
        /// </summary>
        public PicturesItem(BitmapImage sHModelPic, BitmapImage calculationModelPic, BitmapImage bendMomentPic, BitmapImage shearForcePic, BitmapImage axisForcePic, BitmapImage deflectionPic, BitmapImage supportReactionPic)
        {
            SHModelPic = sHModelPic;
            CalculationModelPic = calculationModelPic;
            BendMomentPic = bendMomentPic;
            ShearForcePic = shearForcePic;
            AxisForcePic = axisForcePic;
            DeflectionPic = deflectionPic;
            SupportReactionPic = supportReactionPic;
        }


        public BitmapImage SHModelPic { set; get; }

        public BitmapImage CalculationModelPic { set; get; }

        public BitmapImage BendMomentPic { set; get; }

        public BitmapImage ShearForcePic { set; get; }

        public BitmapImage AxisForcePic { set; get; }

        public BitmapImage DeflectionPic { set; get; }

        public BitmapImage SupportReactionPic { set; get; }
    }
}
