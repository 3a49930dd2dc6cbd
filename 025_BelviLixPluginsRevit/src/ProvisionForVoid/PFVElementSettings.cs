/*
 * Stores provision-for-void data in Revit extensible storage on an element, using a schema from
 * CSchemaFactory and the string key/value access of the ElementSettings base.
 * PFVElementSourceSettings keeps a PFVSource as two comma-joined lists of element strings plus two
 * fixed marker keys, and rebuilds a PFVSource on read. PFVFamilySettings keeps a family version
 * string and a FamilyTypes bit combination. It writes that combination as pipe-separated words
 * such as "rect|vertical" and parses it back word by word. The static Is* helpers each test one
 * bit group and drive the encoder.
 */
using Autodesk.Revit.DB;
namespace BelviLix.Plugins.Revit.ProvisionForVoid
{
    public class PFVElementSourceSettings : Welvidor.RevitAPI.ExtStorage.ElementSettings
    {
        public PFVElementSourceSettings(Element elem) :
            base(elem, Welvidor.RevitCommonUtils.CSchemaFactory.GetSchema(
                Welvidor.RevitCommonUtils.CSchemaFactory.SchemaId_ElementSettings))
        {
        }

        /// <summary>
        /// Each get builds a new PFVSource from storage, so changing the returned object does not
        /// change the element until it is assigned back through the setter.
        /// </summary>
        public PFVSource Source
        {
            get => ReadSource();
            set => WriteSource(value);
        }

        protected PFVSource ReadSource()
        {
            var strElems = GetValue("PFV_Source_StrElems");
            var mepElems = GetValue("PFV_Source_MepElems");

            // RemoveEmptyEntries drops the gaps left by repeated or trailing commas, so "a,,b,"
            // gives ["a","b"] and the PFVSource constructor, which throws on empty strings,
            // receives none; a stored empty string yields an empty source.
            var strElemsArr = strElems.Split(new[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
            var mepElemsArr = mepElems.Split(new[] {','}, System.StringSplitOptions.RemoveEmptyEntries);

            var result = new PFVSource(strElemsArr, mepElemsArr);

            return result;
        }

        protected void WriteSource(PFVSource o)
        {
            if (o != null)
            {
                string strElems = string.Join(",", o.StrElems);
                string mepElems = string.Join(",", o.MepElems);

                // The version and collection-type keys get fixed values on every write, while
                // ReadSource reads only the two element lists.
                SetValue("PFV_Source_Version", "1");
                SetValue("PFV_Source_CollType", "2");
                SetValue("PFV_Source_StrElems", strElems);
                SetValue("PFV_Source_MepElems", mepElems);
            }
            else
            {
                // A null source removes all four keys rather than storing empty lists.
                ClearValue("PFV_Source_Version");
                ClearValue("PFV_Source_CollType");
                ClearValue("PFV_Source_StrElems");
                ClearValue("PFV_Source_MepElems");
            }
        }
    }

    public class PFVFamilySettings : Welvidor.RevitAPI.ExtStorage.ElementSettings
    {
        /// <summary>
        /// Bits 1 and 2 hold the shape, 4 and 8 the orientation, and 16 the recess flag; each Mask
        /// member covers one group so the Is* helpers can isolate it, e.g. RectVerticalRecess is
        /// 2|8|16 = 26.
        /// </summary>
        [System.Flags]
        public enum FamilyTypes
        {
            Unknown = 0,

            MaskShape = 1 + 2,
            FlagRound = 1,
            FlagRect = 2,
            MaskOrientation = 4 + 8,
            FlagHorizontal = 4,
            FlagVertical = 8,
            MaskRecess = 16,
            FlagRecess = 16,
            RoundHorizontal = FlagRound | FlagHorizontal,
            RoundVertical = FlagRound | FlagVertical,
            RoundHorizontalRecess = RoundHorizontal | FlagRecess,
            RoundVerticalRecess = RoundVertical | FlagRecess,
            RectHorizontal = FlagRect | FlagHorizontal,
            RectVertical = FlagRect | FlagVertical,
            RectHorizontalRecess = RectHorizontal | FlagRecess,
            RectVerticalRecess = RectVertical | FlagRecess
        }

        public PFVFamilySettings(Element family) :
            base(family, Welvidor.RevitCommonUtils.CSchemaFactory.GetSchema(
                Welvidor.RevitCommonUtils.CSchemaFactory.SchemaId_ElementSettings))
        {
        }

        public string FamilyVersion
        {
            get => GetValue("PFVFamilyVersion");
            set => SetValue("PFVFamilyVersion", value);
        }

        public FamilyTypes FamilyType
        {
            get => FamilyTypeFromStr(GetValue("PFVFamilyType"));
            set => SetValue("PFVFamilyType", FamilyTypeToStr(value));
        }

        public static bool IsRound(FamilyTypes familyType)
        {
            // Masks the shape bits and requires exactly the round bit: 25 & 3 = 1 is round, while
            // a value with both shape bits set is neither round nor rectangular.
            return (familyType & FamilyTypes.MaskShape) == FamilyTypes.FlagRound;
        }

        public static bool IsRectangular(FamilyTypes familyType)
        {
            return (familyType & FamilyTypes.MaskShape) == FamilyTypes.FlagRect;
        }

        public static bool IsHorizontal(FamilyTypes familyType)
        {
            return (familyType & FamilyTypes.MaskOrientation) == FamilyTypes.FlagHorizontal;
        }

        public static bool IsVertical(FamilyTypes familyType)
        {
            return (familyType & FamilyTypes.MaskOrientation) == FamilyTypes.FlagVertical;
        }

        public static bool IsRecess(FamilyTypes familyType)
        {
            return (familyType & FamilyTypes.MaskRecess) == FamilyTypes.MaskRecess;
        }

        /// <summary>
        /// Emits at most one shape word, one orientation word and "recess", in that order, joined
        /// by "|"; e.g. RoundVerticalRecess (25) gives "round|vertical|recess", and Unknown gives
        /// an empty string.
        /// </summary>
        protected string FamilyTypeToStr(FamilyTypes familyType)
        {
            var list = new System.Collections.Generic.List<string>();

            if (IsRound(familyType))
            {
                list.Add("round");
            }
            else if (IsRectangular(familyType))
            {
                list.Add("rect");
            }

            if (IsHorizontal(familyType))
            {
                list.Add("horizontal");
            }
            else if (IsVertical(familyType))
            {
                list.Add("vertical");
            }

            if (IsRecess(familyType))
            {
                list.Add("recess");
            }

            var str = string.Join("|", list);

            return str;
        }

        protected FamilyTypes FamilyTypeFromStr(string familyTypeStr)
        {
            // A missing or empty stored value reads as Unknown.
            if (string.IsNullOrEmpty(familyTypeStr))
            {
                return FamilyTypes.Unknown;
            }

            var words = familyTypeStr.Split(new[] {'|'}, System.StringSplitOptions.RemoveEmptyEntries);
            // The set collapses repeated words; lookups are case-sensitive, so "Round" is not
            // recognised, and unknown words are ignored.
            var wordsSet = new System.Collections.Generic.HashSet<string>();

            foreach (var word in words)
            {
                if (string.IsNullOrEmpty(word))
                {
                    continue;
                }

                wordsSet.Add(word);
            }

            var result = FamilyTypes.Unknown;

            // When both words appear, "round" wins over "rect" and "horizontal" over "vertical",
            // matching the else-if order used when writing; e.g. "rect|vertical" parses to 2|8 =
            // 10.
            if (wordsSet.Contains("round"))
            {
                result |= FamilyTypes.FlagRound;
            }
            else if (wordsSet.Contains("rect"))
            {
                result |= FamilyTypes.FlagRect;
            }

            if (wordsSet.Contains("horizontal"))
            {
                result |= FamilyTypes.FlagHorizontal;
            }
            else if (wordsSet.Contains("vertical"))
            {
                result |= FamilyTypes.FlagVertical;
            }

            if (wordsSet.Contains("recess"))
            {
                result |= FamilyTypes.MaskRecess;
            }

            return result;
        }
    }
}
