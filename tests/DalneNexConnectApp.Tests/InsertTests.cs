/*
 * Drives the Wide module's Insert command from start to finish without a browser. A catalogue
 * selection is built through reflection by invoking the RenriRix function handler and result
 * handler, as the catalogue page would. The command's pre-operation, the hand-over of that result
 * and a picked point then lead to a placed family instance. The test checks that instance's type,
 * position, manufacturer and insert state.
 */
using System;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DalneNex.Connect.Revit;
using EO.WebBrowser;
using RenriRix.Data;
using Xunit;

namespace DalneNexConnectApp.Tests
{
    public class InsertTests
    {
        /// <summary>The catalogue page's InsertProductSet call, as the browser hands it to the controller's handler, and the result the controller builds.</summary>
        private static BrowseResult Browse(string productSet)
        {
            var renriRix = typeof(BrowseResult).Assembly;
            // The handler type is looked up by name in the RenriRix assembly and created with
            // non-public constructors allowed, which is what the true argument does.
            var handlerType = renriRix.GetType("RenriRix.Handlers.FunctionInvokeHandler");
            var handler = Activator.CreateInstance(handlerType, true);
            // The handler gets a close-window delegate bound to Closed, which does nothing.
            handlerType.GetProperty("CloseWindowHandler").SetValue(handler, Delegate.CreateDelegate(handlerType.GetProperty("CloseWindowHandler").PropertyType, typeof(InsertTests).GetMethod(nameof(Closed), BindingFlags.Static | BindingFlags.NonPublic)));
            handlerType.GetMethod("OnFunctionInvoke").Invoke(handler, new object[] { null, new JSExtInvokeArgs("InsertProductSet", new object[] { productSet }) });
            // The third and fourth slots receive the out values of TryGetResultFromData, and the
            // result is read from args[3] after the call.
            var args = new object[] { handlerType.GetProperty("Data").GetValue(handler), handlerType.GetProperty("Function").GetValue(handler), false, null };
            Assert.True((bool)renriRix.GetType("RenriRix.Handlers.ResultHandler").GetMethod("TryGetResultFromData", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args));
            return (BrowseResult)args[3];
        }

        private static void Closed(RenriRix.Enums.ClosingActionType action) { }

        [Fact]
        public void TheBrowsedProductIsInsertedAsAFamilyInstance()
        {
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "3 Space name=\"Room\" level=1 point=3,4,0");
            var module = new DalneNex.Connect.Revit.Wide.MCCApp();
            Assert.Equal(Result.Succeeded, module.InitializeOnStartup(Model.Controlled(document), false));
            // The configuration enables the feature.
            DalneNex.Connect.Revit.Wide.Commands.Insert.FeatureInfo.IsEnabled = true;
            var command = new DalneNex.Connect.Revit.Wide.Commands.Insert();
            var selection = (ProductSelection)command.GetProductSelectionBase();

            // Pre-operation runs before the selection result exists, as it would before the
            // catalogue answers.
            Assert.True(command.TryStartPreOperation(Model.CommandData(document)));
            selection.BrowseResult = Browse(@"{ ""ProductDataList"": [ { ""ProductQpdId"": ""FAM-1"", ""VariantQpdId"": ""V-1"", ""ProductName"": ""Wide box"" } ] }");
            Model.Pick(3);
            Assert.True(command.TryStartPostOperation(Model.CommandData(document)));

            var instance = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
            // The type is named after VariantQpdId.
            Assert.Equal("V-1", instance.Symbol.Name);
            Assert.True(new XYZ(3, 4, 0).IsAlmostEqualTo(((LocationPoint)instance.Location).Point));
            // Without BelviLix the module writes its manufacturer onto the new type.
            var settings = DalneNex.Connect.Revit.Wide.MCCApp.AllSettings;
            Assert.Equal("Wide", MCCRevitUtils.GetDataFromElement(instance.Symbol, settings.ElementKeyManufacturerName));
            // The product entry in the browse result is marked Inserted once the post-operation
            // has run.
            Assert.Equal(RenriRix.Enums.InsertState.Inserted, selection.BrowseResult.ProductDataSet.ProductDataList.Single().InsertState);
        }
    }
}
