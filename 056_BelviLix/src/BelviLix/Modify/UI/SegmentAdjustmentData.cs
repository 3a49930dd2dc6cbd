/*
 * Holds the user's segment adjustment choices as public serializable fields with defaults:
 * alignment, elevation height, spacing mode and values, rounding, insulation, and which MEP
 * categories to process. The constructor then replaces the alignment and insulation defaults
 * according to the plugin language tag.
 */
using BelviLix.Modify.UI.ViewModels;
using BelviLix.Plugins.Common;
using System;

namespace BelviLix.Modify.UI
{
    /// <summary>
    /// Hold its entity data
    /// </summary>
    [Serializable]
    public class SegmentAdjustmentData
    {
        public bool IsCheckedAlignment = true;//IsCheckedAlignment
        public AlignmentOptionEnum AlignmentOption = AlignmentOptionEnum.BottomAlignment;

        public bool IsElevationChecked = false;
        public double CustomizedHeight = 3000;//Z轴标高的高度

        public bool IsCheckedSpacing = true;
        public bool IsCenterToCenterChecked = true;
        public short RoundValue = 10;//ChangeSize(mm)
        public bool IsRoundChecked = false;
        public bool RoundEnabled = false;
        public string CenterToCenterValue = "400";//Center to center default 400
        public string EdgeToEdgeValue = "100";//Edge to edge default 100

        public bool IsWithInsulationChecked = true;

        public bool IsCheckDucts = true;
        public bool IsCheckPipes = true;
        public bool IsCheckCableTrays = true;
        public bool IsCheckConduits = true;

        /// <summary>
        /// For Chinese, alignment is on and insulation off; for any other tag the two are swapped.
        /// The initializers of these two fields are therefore always overwritten.
        /// </summary>
        public SegmentAdjustmentData()
        {
            var tag = PluginSetting.BelviLixLanguageTag;
            if(tag == Language.LNGCHINESE)
            {
                IsCheckedAlignment = true;
                IsWithInsulationChecked = false;
            }
            else
            {
                IsCheckedAlignment = false;
                IsWithInsulationChecked = true;
            }
        }
    }
}
