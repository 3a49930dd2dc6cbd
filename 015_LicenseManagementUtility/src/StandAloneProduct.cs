namespace LicenseManagementUtility
{
  using System;
  using FnoLineItemData;
  using LicenseManagementUtility.Models;
  using LicenseManagementUtility.Utils;

  /// <summary>
  /// Contains StandAlone license data
  /// </summary>
  public class StandAloneProduct : Product
  {
    /// <summary>
    /// Constructor for StandAloneProduct
    /// </summary>
    public StandAloneProduct()
    {
      // The server choice depends on ActivationID, which is still unset here, so this constructor
      // always gets the Europe server.
      this.SetDefaultLicenseServer();
      this.LicenseModel = LicensingMethod.SLM;
    }

    /// <summary>
    /// Constructor for StandAloneProduct
    /// </summary>
    /// <param name="activationId">Activation id</param>
    public StandAloneProduct(string activationId)
    {
      // The ID must be assigned before SetDefaultLicenseServer, because the server choice is read
      // from its prefix.
      this.ActivationID = activationId;
      this.SetDefaultLicenseServer();
      this.LicenseModel = LicensingMethod.SLM;
    }

    /// <summary>
    /// Constructor for StandAloneProduct
    /// </summary>
    /// <param name="product">Candidate for standalone license which has been found from Flexnet local storages</param>
    public StandAloneProduct(Product product)
    {
      // ActivationServer is not copied from the source product and is never set in this
      // constructor, so it stays null until SetDefaultLicenseServer is called or it is assigned.
      this.ActivationID = product.ActivationID;
      this.EnabledInTrustedStorage = product.EnabledInTrustedStorage;
      this.Expiration = product.Expiration;
      this.FNOState = product.FNOState;
      this.FulfillmentID = product.FulfillmentID;
      this.HasErrors = product.HasErrors;
      this.HasUpdate = product.HasUpdate;
      this.UpdateProductActivationId = product.UpdateProductActivationId;
      this.UpdateProductIsActivatable = product.UpdateProductIsActivatable;
      this.UpdateProductName = product.UpdateProductName;
      this.IsPermanent = product.IsPermanent;
      this.Message = product.Message;
      this.DetailedMessage = product.DetailedMessage;
      this.Name = product.Name;
      this.State = product.State;
      this.Version = product.Version;
      this.IsBroken = product.IsBroken;
      this.LicenseModel = LicenseManagementUtility.Utils.LicensingMethod.SLM;
    }

    /// <summary>
    /// Is product commuter resources activated
    /// </summary>
    public override bool IsActivated => this.State == Models.LicenseState.Activated || this.State == Models.LicenseState.ActivatedLocallyReturnedInServer || this.State == Models.LicenseState.ActivatedObsolete || this.State == Models.LicenseState.ActivatedObsoleteUpgradeable;
  }
}
