using Autodesk.Revit.UI;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Models;
using DalneNex.Connect.Revit.Product;
using DalneNex.Connect.Revit.Product.Hood;
using DalneNex.Connect.Revit.Utils;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using RenriRix.Handlers;
using MagiQpdSrv;
using System;
using Autodesk.Revit.DB;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Exceptions;
using Welvidor.BelviLix.API.V1;
using System.Linq;
using DalneNex.Connect.Revit.Extensions;

namespace DalneNex.Connect.Revit
{
    /// <summary>
    /// Sends a product either to the BelviLix product dataset or to Revit as a family, depending on
    /// settings and product flags.
    /// </summary>
    public class ProductCreator
    {
        private ApplicationSettings settings;
        private Autodesk.Revit.ApplicationServices.Application app;
        private UIDocument uiDoc;
        private ProductData productData;
        private ProductToRevitIncremental cachedProductToRevit;
        private MCRevApiXMLHelper additionalInfo;
        private bool belviLixLoaded;

        public ProductCreator(ApplicationSettings settings, Autodesk.Revit.ApplicationServices.Application app, UIDocument uiDoc, ProductData productData, MCRevApiXMLHelper additionalInfo = null)
        {
            this.settings = settings;
            this.app = app;
            this.uiDoc = uiDoc;
            this.productData = productData;
            this.additionalInfo = additionalInfo;
            // BelviLix counts as available only when a client object exists in the settings at
            // construction time.
            belviLixLoaded = this.settings.MagiRevClient != null;
        }

        public bool Insert()
        {
            if (UpdateActiveSettings())
            {
                // The dataset route needs the client, the dialog flag (per product, or else from
                // the active button), and UseRfa null or false. An RFA product always goes to
                // Revit.
                if (belviLixLoaded && (productData.UseBelviLixDialogs ?? settings.ActiveButton.UseBelviLixDialogs) && (productData.UseRfa == null || !productData.UseRfa.Value))
                {
                    return AddProductToBelviLix();
                }

                if (settings.PlainUseSupported)
                {
                    return AddProductToRevit();
                }
                ErrorUtils.ShowErrorMessage(Resources.CannotAccssToMcRevApi, ConnectErrorCode.CannotCreateRevitProduct);
            }
            return false;
        }

        public int InsertIncremental()
        {
            if (UpdateActiveSettings())
            {
                if (belviLixLoaded && (productData.UseBelviLixDialogs ?? settings.ActiveButton.UseBelviLixDialogs) && (productData.UseRfa == null || !productData.UseRfa.Value))
                {
                    if (!AddProductToBelviLix()) return -1;
                    // A dataset insert finishes in one call, so it returns 1 (done) in the
                    // incremental protocol.
                    return 1; // product has been added to database, the context menu has been opened
                }

                if (settings.PlainUseSupported)
                {
                    return AddProductToRevitIncremental();
                }
                ErrorUtils.ShowErrorMessage(Resources.CannotAccssToMcRevApi, ConnectErrorCode.CannotCreateRevitProduct);
            }
            // Reached when the settings cannot be read or plain use is not supported; the latter
            // case shows a message first.
            return -1; // error of some sort
        }

        private bool UpdateActiveSettings()
        {
            RevitButton rButton = null;
            // The active button is written back to the settings even when TakeActiveSettings
            // fails, so it may then be null.
            bool result = MCCRevitUtils.TakeActiveSettings(settings, productData, ref rButton);
            settings.ActiveButton = rButton;
            return result;
        }

        #region Connection methods

        /// <summary>
        /// Add the product and use information given in QCD to take part to a Revit family component from BelviLix library.
        /// </summary>
        /// <returns></returns>
        private bool AddProductToBelviLix()
        {
            bool result = false;

            // server does not complete fragment props in order, so recomplete them in dll:
            string id = FinalizeProductDataDataStream(productData) ? productData.VariantID : productData.ProductID;

            ProductToMcRev productToMagiRev = new ProductToMcRev(settings, uiDoc, productData);
            // The MRV stream takes priority over the QPD stream; with neither stream the insert
            // returns false without setting InsertState.
            if (productData.HasMrvStream)
            {
                result = productToMagiRev.AddProductSerie(id, additionalInfo);
            } else if (productData.HasQpdStream)
            {
                result = productToMagiRev.AddProduct(id, additionalInfo);
            }

            return result;
        }

        private bool AddProductToRevit()
        {
            if (!MCCRevitUtils.CheckValidViewForAddingProduct(settings.AppName, uiDoc)) return false;
            ProductToRevit productToRevit = new ProductToRevit(settings, app, uiDoc, productData);
            return productToRevit.AddProduct();
        }

        private int AddProductToRevitIncremental()
        {
            if (!MCCRevitUtils.CheckValidViewForAddingProduct(settings.AppName, uiDoc)) return -1;
            // The incremental inserter is created once and reused for every later step, because
            // its transactions and counter must last across calls. It keeps the productData it was
            // given first.
            if (cachedProductToRevit == null) cachedProductToRevit = new ProductToRevitIncremental(settings, app, uiDoc, productData);
            return cachedProductToRevit.AddProductIncremental();
        }

        /// <summary>
        /// Add the product and use information given in QCD to take part to a Revit family component from BelviLix library.
        /// The Revit family is searched by name, to take part of the Revit project. (Not considered anymore but might be again.
        /// </summary>
        /// <returns></returns>
        private bool AddProductToBelviLixAndRevit()
        {
            return AddProductToRevit();
        }

        public void InsertHood(KitchenHood kitchenHood, bool isImport = false)
        {
            FamilyCreator familyCreator = new FamilyCreator(uiDoc, app, settings.AppName);
            HoodRevitService hoodRevitService = new HoodRevitService(kitchenHood, settings, app, uiDoc, familyCreator, isImport, settings.ElementKey);
            hoodRevitService.AddHood();
            
        }

        /// <summary>
        /// Finalizes product info from DalneNex database in case the App is electrical and BelviLix may not be loaded.
        /// </summary>
        /// <param name="productData"></param>
        protected bool FinalizeProductDataDataStream(ProductData productData)
        {
            return FinalizeProductDataDataStream(settings.ActiveButton.ConnSettings, productData);
        }

        /// <summary>
        /// Finalizes product info from DalneNex database in case the App is electrical and BelviLix may not be loaded.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="productData"></param>
        public static bool FinalizeProductDataDataStream(RenriRix.Data.DalneNexConnectionInfo info, ProductData productData)
        {
            disciplineId disciplineId = CProductSearch.disciplineOfPartClass((partClassId)productData.PartClassID);
            bool isElectrical = DalneNex.Connect.Common.GenericUtils.GetElectricalDisciplines().Contains(disciplineId);
            if (isElectrical)
            {
                // The database flags are switched only for the FinalizeData call and then set to
                // fixed values (family on, size off), not to their earlier values. An exception
                // inside FinalizeData leaves them switched.
                info.CreateFamilyDatabase = false;
                info.CreateSizeDatabase = true;
                ProductDataHandler.FinalizeData(info, productData);
                info.CreateFamilyDatabase = true;
                info.CreateSizeDatabase = false;
            }
            return isElectrical;
        }

        #endregion
    }
}
