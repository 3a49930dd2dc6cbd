/*
 * Builds a part-number text from a prefix, three configurable options and a suffix, then writes it
 * to the part and its element, replacing any value already there. Each option either inserts the
 * running number passed in by the numbering loop or reads a parameter of the element. An instance
 * parameter that holds an element id is resolved to that element's name; shared parameters are
 * read by their own id. For the level option on a fixed set of fitting, terminal and equipment
 * categories, a substitute parameter id is read instead.
 */
using System.Text;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Product;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.Features.Common
{
    public class AddWithOveritePartNumber : PartNumberBase
    {
        /// <summary>
        /// Parameter id read in place of the level option's own id when IsScheduleLevelParam
        /// accepts the part's category.
        /// </summary>
        private const long ScheduleLevelParamId = -1002062L;

        public AddWithOveritePartNumber(FormatSetting settings)
        {
            Settings = settings;
        }

        public FormatSetting Settings { get; private set; }

        /// <summary>
        /// A single space goes before every piece except the prefix, and empty option values are
        /// dropped together with their space. For example, prefix "P", then options giving 7, "L1"
        /// and nothing, then suffix "X", yields "P 7 L1 X". With no prefix the text starts with a
        /// space.
        /// </summary>
        protected override void DoNumbering(MEPPart part, int partNumber)
        {
            var separator = " ";
            var term = new StringBuilder();


            term.Append(string.IsNullOrEmpty(Settings.Prefix) ? string.Empty : Settings.Prefix);

            var parameterValue = (IsPartNumber(Settings.Option1))
                                     ? $@"{partNumber}" : GetParameter(part, Settings.Option1);
            term.Append(string.IsNullOrEmpty(parameterValue) ? string.Empty : $"{separator}{parameterValue}");

            parameterValue = (IsPartNumber(Settings.Option2))
                                     ? $@"{partNumber}" : GetParameter(part, Settings.Option2);
            term.Append(string.IsNullOrEmpty(parameterValue) ? string.Empty : $"{separator}{parameterValue}");

            parameterValue = (IsPartNumber(Settings.Option3))
                                     ? $@"{partNumber}" : GetParameter(part, Settings.Option3);
            term.Append(string.IsNullOrEmpty(parameterValue) ? string.Empty : $"{separator}{parameterValue}");

            term.Append(string.IsNullOrEmpty(Settings.Suffix) ? string.Empty : $"{separator}{Settings.Suffix}");

            // SetPartNumberToElement takes no argument, so PartNumber must be assigned before it
            // is called.
            part.PartNumber = term.ToString();
            part.SetPartNumberToElement();
        }

        /// <summary>
        /// Returns the option's text for the part. A null part, a null option or a Role other than
        /// 1 or 2 gives an empty string.
        /// </summary>
        private string GetParameter(MEPPart part, SimpleItemVM paramItem)
        {
            var returnValue = string.Empty;
            if(part==null)
            {
                return returnValue;
            }

            if (paramItem == null)
            {
                return returnValue;
            }

            //Instance parameters
            if (paramItem.Role == 1)
            {
                // Both the option Id and the substitute id are cast to BuiltInParameter, so they
                // go through the same lookup.
                var paramId = (BuiltInParameter)((IsLevel(paramItem) && IsScheduleLevelParam(part)) ? ScheduleLevelParamId : paramItem.Id);
                if (!part.Element.Parameters.tryGetValue<string>(
                                        paramId,
                                        out returnValue))
                {
                    //Is element id = revit id of level element
                    ElementId elementId = null;
                    Element el = null;
                    // When the value cannot be read as text, it is read as an element id and the
                    // referenced element's name is used instead. A null left by either lookup
                    // becomes empty at the end.
                    if (part.Element.Parameters.tryGetValue<ElementId>(
                                            paramId,
                                            out elementId))
                    {
                        el = ElementIterGeneric.FetchElement<Element>(part.Element.OwnerDocument, elementId);
                        if (el != null)
                        {
                            returnValue = el.Name;
                        }
                    }
                }
            }
            //Shared parameters
            else if (paramItem.Role == 2)
            {
                var paramId = (CSharedParamId)paramItem.Id;
                part.Element.Parameters.tryGetValue<string>(paramId, ref returnValue);
            }

            return returnValue ?? string.Empty;
        }

        private bool IsPartNumber(SimpleItemVM option)
        {
            if (option == null)
            {
                return false;
            }

            // Role 3 marks the option that stands for the running number rather than for a
            // parameter.
            var retVal = option.Role == 3;
            return retVal;
        }

        private bool IsScheduleLevelParam(MEPPart part)
        {
            if (part == null)
            {
                return false;
            }

            // The substitute level id applies only to these seven categories; every other category
            // reads the option's own id.
            var retVal = (part.Element.Category64 == (long)BuiltInCategory.OST_DuctFitting) ||
                (part.Element.Category64 == (long)BuiltInCategory.OST_DuctTerminal) ||
                (part.Element.Category64 == (long)BuiltInCategory.OST_PipeFitting) ||
                (part.Element.Category64 == (long)BuiltInCategory.OST_Sprinklers) ||
                (part.Element.Category64 == (long)BuiltInCategory.OST_PipeAccessory) ||
                (part.Element.Category64 == (long)BuiltInCategory.OST_MechanicalEquipment) ||
                (part.Element.Category64 == (long)BuiltInCategory.OST_PlumbingFixtures);

            return retVal;
        }

        private bool IsLevel(SimpleItemVM option)
        {
            if (option == null)
            {
                return false;
            }

            // Only a Role 1 option with exactly this Id counts as the level option.
            var retVal = option.Role == 1 && option.Id == -1114000;

            return retVal;
        }
    }
}
