/*
 * Provides the heating and cooling variant of the diversity factor feature by overriding the
 * categories, prompts, transaction name and selection of the gas base class. SelectElements loops
 * over paired picks: any hydronic supply or return pipe first, then a pipe of the opposite
 * classification, and each complete pair is added to the list. The loop ends at the first
 * cancelled pick. SelectElement builds each pick from Categories and the classifications it is
 * given.
 */
using Welvidor.BelviLix.Features.Ventilation;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Features.Piping
{
    public class HeatingAndCoolingDiversityFactor : GasDiversityFactor
    {
        /// <summary>
        /// Created once per process when the class is first used, so every instance shares this one
        /// view-model id.
        /// </summary>
        private static readonly string VmId = System.Guid.NewGuid().ToString();

        public HeatingAndCoolingDiversityFactor(UIApplication uiApp)
            : base(uiApp)
        {
        }

        public override string MainVMIdentifier => VmId;

        /// <summary>
        /// A new list on every get, holding only pipe curves; used as the category filter for each
        /// pick.
        /// </summary>
        protected override List<BuiltInCategory> Categories
        {
            get
            {
                List<BuiltInCategory> builtInCategories = new List<BuiltInCategory>();
                builtInCategories.Add(BuiltInCategory.OST_PipeCurves);
                return builtInCategories;
            }
        }

        protected override string SelectionText
        {
            get
            {
                string str = CRevString.localStr(67573, "Select one H&C supply or return pipe.");
                return str;
            }
        }

        protected override string TransactionText
        {
            get
            {
                string str = CRevString.localStr(67571, "H&C diversity");
                return str;
            }
        }

        protected override List<Element> SelectElements()
        {
            List<Element> list = new List<Element>();
            List<MEPSystemClassification> classifications = new List<MEPSystemClassification> { MEPSystemClassification.ReturnHydronic, MEPSystemClassification.SupplyHydronic };
            string supplyPipeUserText = CRevString.localStr(67574, "Select the corresponding supply pipe");
            string returnPipeUserText = CRevString.localStr(67575, "Select the corresponding return pipe");
            string nextPairUserText = CRevString.localStr(67576, "Select one H&C supply or return pipe or press ESC to finish.");
            var currentPairUserText = SelectionText;
            while (true)
            {
                // The first pick accepts both supply and return, so despite its name this can be a
                // return pipe.
                var supplyPipe = SelectElement(classifications, currentPairUserText);
                Element returnPipe = default;
                if (supplyPipe != default)
                {
                    var ccPipe = CRevElementFactory.instance.createDetailedElement(supplyPipe);
                    // The classification of the first end connector decides the partner. A supply
                    // pick asks for a return pipe, and anything else asks for a supply pipe.
                    int sysType = ccPipe.endConnectors.connectorAt(0).systemClassification();
                    var oppositReturnPipeSysType = MEPSystemClassification.SupplyHydronic;
                    currentPairUserText = supplyPipeUserText;
                    if (sysType == (int)MEPSystemClassification.SupplyHydronic)
                    {
                        oppositReturnPipeSysType = MEPSystemClassification.ReturnHydronic;
                        currentPairUserText = returnPipeUserText;
                    }
                    List<MEPSystemClassification> oppositeClassification = new List<MEPSystemClassification> { oppositReturnPipeSysType };
                    returnPipe = SelectElement(oppositeClassification, currentPairUserText);
                }
                // A cancel at either pick ends the loop. A half pair is dropped and earlier pairs
                // are returned, so the list always has an even count, alternating first pick and
                // partner.
                if (supplyPipe == default || returnPipe == default)
                {
                    return list;
                }

                list.Add(supplyPipe);
                list.Add(returnPipe);
                // After the first complete pair the prompt also tells the user that ESC finishes.
                currentPairUserText = nextPairUserText;
            }
        }

        private Element SelectElement(List<MEPSystemClassification> systems, string text)
        {
            CRevSelection selection = new CRevSelection(UiDocument);
            List<BuiltInCategory> categories = Categories;
            selection.filter.addRule(new CRevCategoryFilterRule(categories));
            CRevSystemClassificationFilterRule systemClassificationFilter = new CRevSystemClassificationFilterRule();
            systemClassificationFilter.addConditions(systems);
            selection.filter.addRule(systemClassificationFilter);
            // Picks a single element; the caller treats a default result as a cancel.
            return selection.selectElement(false, text);
            
        }
    }
}
