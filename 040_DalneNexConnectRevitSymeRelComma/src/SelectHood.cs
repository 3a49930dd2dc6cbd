/*
 * Revit command that picks and inserts a hood product. StartPreOperation initializes the product
 * selection with the command data and stores the active document's ventilation, heating and
 * cooling systems on it. StartPostOperation then inserts the hood against those stored systems, so
 * it relies on the pre step having run first.
 */
using BelviLix.Orders;
using BelviLix.Orders.User_workflow;
using BelviLix.Plugins.ForMCC;
using BelviLix.Plugins.Revit;
using BelviLix.Plugins.Revit.ForMCC.Hood;
using BelviLix.Plugins.Revit.ForMCC.Utility;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Common.Product;
using DalneNex.Connect.Common.Utilities;
using DalneNex.Connect.Revit.Commands;
using DalneNex.Connect.Revit.SymeRel.Forms;
using DalneNex.Connect.Revit.SymeRel.Managers;
using DalneNex.Connect.Revit.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Channel = BelviLix.Orders.User_workflow.Channel;

namespace DalneNex.Connect.Revit.SymeRel.Commands
{
    /// <summary>
    /// Manual mode means Revit opens no transaction for this command.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    public class SelectHood : InsertCommandBase, IExternalCommand, IConnectFeature
    {
        protected override string AppName => MCCApp.AllSettings.AppName;

        /// <summary>
        /// 从指令基类中继承的,关於指令的各种细节配置
        /// </summary>
        public static new ConnectFeatureInfo FeatureInfo { get; set; }

        /// <summary>
        /// 指令信息 实现IConnectFeature接口的
        /// </summary>
        public override ConnectFeatureInfo Info { get => FeatureInfo; set => FeatureInfo = value; }

        public SelectHood()
        {
            // Receives whatever FeatureInfo holds when the object is built.
            productSelection = new ProductSelection(MCCApp.AllSettings, Info);
            InvokeOnFeatureCreated();
        }
        /// <summary>
        /// Returns false when the feature is disabled or initialization fails. Systems are gathered
        /// only after a successful initialization.
        /// </summary>
        public override bool StartPreOperation(params object[] parameters)
        {
            bool initialized = false;
            if (IsEnabled)
            {
                // parameters needs at least one element; a first element that is not
                // ExternalCommandData becomes null.
                ExternalCommandData externalCommandData = parameters[0] as ExternalCommandData;
                if (productSelection.Initialize(new object[] { externalCommandData }))
                {
                    // 转为BELVILIX系统
                    productSelection.BelviLixSystems = RevitSystemsService.GetVentilationAndHeatingAndCoolingSystems(externalCommandData?.Application.ActiveUIDocument, null);
                    initialized = true;
                }
            }
            return initialized;
        }

        public override bool StartPostOperation(params object[] parameters)
        {
            // Returns the insert result directly.
            return productSelection.InsertHoodProduct(productSelection.BelviLixSystems);
        }

        /// <summary>
        /// Explicit interface implementation that just forwards to the base Execute.
        /// </summary>
        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return base.Execute(commandData, ref message, elements);
        }
    }
}
