/*
 * Identifies a batch-capable feature by a global id, an internal command id and an implementing
 * type. It uses reflection on that type to read batch options metadata and to create instances.
 * Because the constructor rejects any type not assignable to IBatchFeature, CreateFeatureInstance
 * can cast its result directly. A default value has Guid.Empty as its GlobalId and reports
 * IsEmpty.
 */
using Welvidor.BelviLix.Features.Common;

using System;


namespace Welvidor.BelviLix.Command.Batch
{
  public struct BatchCommandFeatureRef
  {
    public BatchCommandFeatureRef(Guid gid, CommandId cid, Type imp)
    {
      // A null imp also fails this check, since IsAssignableFrom returns false for null.
      if (!typeof(IBatchFeature).IsAssignableFrom(imp))
      {
        throw new InvalidOperationException("Type that is marked to support batch process must implement IBatchFeature.");
      }
      GlobalId              = gid;
      InternalId            = cid;
      FeatureImplementation = imp;
    }

    public bool IsEmpty { get { return GlobalId.Equals(Guid.Empty); } }

    public Guid           GlobalId              { get; }
    public CommandId      InternalId            { get; }
    public Type           FeatureImplementation { get; }


    public BatchOptionsInfo FetchOptionsInfo()
    {
      var implOfF = FeatureImplementation;
      // With inherit set to true, the attribute may come from a base class, and only the first
      // attribute found is used.
      var catts = implOfF.GetCustomAttributes(typeof(BatchableCommandAttribute), true);
      if (catts.Length > 0)
      {
        var attInfo     = (BatchableCommandAttribute)catts[0];
        bool required   = attInfo.OptionsRequired;
        // An OptionsLngId of -1 means there is no description; any other id is looked up as a
        // localized string, with "N/A" as the fallback.
        string optDesc  = 
              attInfo.OptionsLngId != -1 
            ? CRevString.localStr(attInfo.OptionsLngId, "N/A")
            : string.Empty
            ;
        return new BatchOptionsInfo(required, optDesc);
      }
      throw new InvalidOperationException($"BatchableCommandAttribute not defined for {implOfF.Name}");
    }

    public IBatchFeature CreateFeatureInstance()
    {
      // Only a public parameterless constructor is found; without one, ctor is null, the
      // null-conditional call yields null, and the exception below is thrown.
      var ctor = FeatureImplementation.GetConstructor(new Type[] { } );
      var ifc  = ctor?.Invoke(new object[] { } );
      if (ifc == null)
      {
        throw new InvalidOperationException($"Proper constructor() wasn't found from { FeatureImplementation.Name }.");
      }
      return (IBatchFeature)ifc;
    }
  }
}
