/*
 * Keeps the support and hanger numbering settings, which XmlSerializer reads and writes under an
 * SHNumberingData root, and turns them into a label prefix. ConvertToWholePrefix takes the three
 * numbering options in order and joins the chosen parts with Separator. SHGroup wraps a list of
 * SHInstance objects and takes its id and position from the first one. SortComparer orders these
 * groups by that position: by X across columns, then by descending Y within a column.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

using BrabeRex;

namespace ZalveZo
{
    #region File IO

    [XmlRoot("SHNumberingData")]
    public partial class SHNumberingData
    {
        #region variables
        private string preFix;
        private string typeOfSupport;
        private string typeOfHanger;

        private bool isNumberingManully;
        private bool startNumberChecked;
        private int startNumber;
        private bool sameNumberForSameSHChecked;
        private bool numberByFloorChecked;
        private bool tagIn2DViewChecked;

        private SHNumberingOption numberingOption1;
        private SHNumberingOption numberingOption2;
        private SHNumberingOption numberingOption3;

        /// <summary>
        /// Being static, XmlSerializer does not write it, and it is shared by every instance, so
        /// changing it alters the joiner of every prefix built afterwards.
        /// </summary>
        public static string Separator = "-";
        #endregion


        /// <summary>
        /// XmlSerializer needs this parameterless constructor and runs it before reading, so any
        /// element missing from the XML keeps the default set here.
        /// </summary>
        public SHNumberingData()
        {
            IsNumberingManully = false; // must be false as default.
            StartNumberChecked = true;
            StartNumber = 1;
            SameNumberForSameSHChecked = true;
            NumberByFloorChecked = true;
            TagIn2DViewChecked = false;
            NumberingOption1 = SHNumberingOption.Prefix;
            NumberingOption2 = SHNumberingOption.Floor;
            NumberingOption3 = SHNumberingOption.SHType;

        }

        #region Public Functions
        public string ConvertToWholePrefix(string floorStr, bool bHanger)
        {
            string wholePrefix = null;
            List<SHNumberingOption> optionList = null;
            string preStr = null;
            string name = null;

            wholePrefix = "";
            optionList = new List<SHNumberingOption>();

            // Options set to None are skipped and the rest keep their order, so a dropped option
            // adds neither a segment nor a separator.
            if(NumberingOption1 != SHNumberingOption.None)
                optionList.Add(NumberingOption1);
            if (NumberingOption2 != SHNumberingOption.None)
                optionList.Add(NumberingOption2);
            if (NumberingOption3 != SHNumberingOption.None)
                optionList.Add(NumberingOption3);

            name = "";

            for (var i = 0; i < optionList.Count; i++)
            {
                preStr = "";

                // A non-None option other than Prefix, Floor or SHType leaves preStr empty, yet it
                // still adds a separator and an empty segment.
                if (optionList[i] == SHNumberingOption.Prefix)
                    preStr = Perfix;

                if (optionList[i] == SHNumberingOption.Floor)
                    preStr = floorStr;

                if (optionList[i] == SHNumberingOption.SHType)
                {
                    if (bHanger)
                        preStr = TypeOfHanger;
                    else
                        preStr = TypeOfSupport;
                }

                // With Perfix "P", floorStr "L2", bHanger true and TypeOfHanger "H", the default
                // order gives "P-L2-H". If NumberingOption2 is None the result is "P-H", and if
                // all three are None it stays the empty string.
                if (i == 0)
                    name = preStr;
                else
                {
                    // A null part adds nothing to the string, so a null value after the first
                    // gives a doubled or trailing separator, for example "P--H".
                    name = name + Separator;
                    name = name + preStr;
                }

            }

            wholePrefix = name;

            return wholePrefix;
        }

        #endregion


        #region get and set

        /// <summary>
        /// The XML element name is spelled like the property, so saved files use "Perfix". Renaming
        /// it would leave this value unread from existing files.
        /// </summary>
        [XmlElement(ElementName = "Perfix")]
        public string Perfix
        {
            get { return preFix; }
            set { preFix = value; }
        }

        [XmlElement(ElementName = "TypeOfSupport")]
        public string TypeOfSupport
        {
            get { return typeOfSupport; }
            set { typeOfSupport = value; }
        }

        [XmlElement(ElementName = "TypeOfHanger")]
        public string TypeOfHanger
        {
            get { return typeOfHanger; }
            set { typeOfHanger = value; }
        }

        [XmlElement(ElementName = "IsNumberingManully")]
        public bool IsNumberingManully
        {
            get { return isNumberingManully; }
            set { isNumberingManully = value; }
        }

        [XmlElement(ElementName = "StartNumberChecked")]
        public bool StartNumberChecked
        {
            get { return startNumberChecked; }
            set { startNumberChecked = value; }
        }

        [XmlElement(ElementName = "StartNumber")]
        public int StartNumber
        {
            get { return startNumber; }
            set { startNumber = value; }
        }

        [XmlElement(ElementName = "SameNumberForSameSHChecked")]
        public bool SameNumberForSameSHChecked
        {
            get { return sameNumberForSameSHChecked; }
            set { sameNumberForSameSHChecked = value; }
        }

        [XmlElement(ElementName = "NumberByFloorChecked")]
        public bool NumberByFloorChecked
        {
            get { return numberByFloorChecked; }
            set { numberByFloorChecked = value; }
        }

        [XmlElement(ElementName = "TagIn2DViewChecked")]
        public bool TagIn2DViewChecked
        {
            get { return tagIn2DViewChecked; }
            set { tagIn2DViewChecked = value; }
        }

        [XmlElement(ElementName = "NumberingOption1")]
        public SHNumberingOption NumberingOption1
        {
            get { return numberingOption1; }
            set { numberingOption1 = value; }
        }

        [XmlElement(ElementName = "NumberingOption2")]
        public SHNumberingOption NumberingOption2
        {
            get { return numberingOption2; }
            set { numberingOption2 = value; }
        }

        [XmlElement(ElementName = "NumberingOption3")]
        public SHNumberingOption NumberingOption3
        {
            get { return numberingOption3; }
            set { numberingOption3 = value; }
        }

        #endregion
    }
    #endregion

    #region Helper Structs

    class SHGroup
    {
        public List<SHInstance> SHList;
        public string UniqueId;
        public Point3D Pos;
        public string LevelName;
        public string SameSpec;
        public int Number;

        /// <summary>
        /// shlist must hold at least one item, because the id and position come from its first
        /// element and an empty list throws ArgumentOutOfRangeException. The list is stored by
        /// reference.
        /// </summary>
        public SHGroup(List<SHInstance> shlist)
        {
            SHList = shlist;
            UniqueId = SHList[0].InstanceID;
            Placement placement = SHList[0].InstancePlacement;
            Pos = placement.Location;
            SameSpec = "";
            Number = -1;
            LevelName = "";
        }
    }

    class SortComparer : IComparer<SHGroup>
    {
        /// <summary>
        /// Positions whose X values differ by less than m_tol, which is 100 in Point3D units, count
        /// as the same column.
        /// </summary>
        double m_tol;

        public SortComparer()
        {
            m_tol = 100;
        }

        /// <summary>
        /// A null on either side compares as equal instead of throwing.
        /// </summary>
        public int Compare(SHGroup x, SHGroup y)
        {
            if ((x == null) || (y == null))
                return 0;

            return SortByXY(x.Pos, y.Pos);
        }

        int SortByXY(Point3D a, Point3D b)
        {
            // For a.X 0 and b.X 60 this branch runs, and a.Y 5 against b.Y 20 returns 1, so the
            // higher Y sorts first. For b.X 150 the else branch returns -1, which puts the smaller
            // X first.
            if (Math.Abs(a.X - b.X) < m_tol)
            {
                // Returns 0 when Y is equal, so equal positions within a column compare as equal.
                if (a.Y < b.Y)
                    return 1;
                else if (a.Y > b.Y)
                    return -1;
                else
                    return 0;
            }
            else
            {
                if (a.X < b.X)
                    return -1;
                else
                    return 1;
            }
        }
    }

    #endregion
}
