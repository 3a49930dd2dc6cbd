using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;

namespace Welvidor.BelviLix {
  //  Class object for electrical categories; lighting fixtures, lighting devices, electrical fixtures, electrical equipment, telephone, communication, data, fire alarm, security, nurse call devices and electrical circuits
  class CRevElectricalProducts : CRevFamilyProducts
  {
    public CRevElectricalProducts(Document doc, BuiltInCategory cat) : base(doc, cat) { }


    //  Clear BelviLix specific type parameters
    // - type
    // * return false in case of error else true
    protected override bool clearTypeParameters(ElementType type) {
      if (type == null) { return false; }
      if (type.IsValidObject == false) { GC.KeepAlive(this); return false; }

      bool result;

      // Base cleanup runs first and its result is returned; the vendor-code resets below never
      // change it.
      result= base.clearTypeParameters(type);

      using (CElementParameters eh = new CElementParameters(type)) {
        // Independent of isRemoveManufacturerData; these codes are removed only when this flag is
        // set.
        if (isRemoveAllJaldeMexData) {
          eh.resetValue((CSharedParamId)CElectricalParamGenerator.CParamGUID.ELECTRICAL_COMPONENT_CODE);
          eh.resetValue((CSharedParamId)CElectricalParamGenerator.CParamGUID.UNIFORMAT_CODE);
          eh.resetValue((CSharedParamId)CElectricalParamGenerator.CParamGUID.SCHNEIDER_CODE);
          eh.resetValue((CSharedParamId)CElectricalParamGenerator.CParamGUID.CITECTCODE);
          eh.resetValue((CSharedParamId)CElectricalParamGenerator.CParamGUID.LOCATION_FACILITY);
        }
      }
      GC.KeepAlive(this);
      return result;
    }


    //  Clear BelviLix specific instance parameters
    // - instance: element instance
    // * return false in case of error else true
    protected override bool clearInstanceParameters(Element instance) {
      if (instance == null) { return false; }
      if (instance.IsValidObject == false) { GC.KeepAlive(this); return false; }

      // The base result is ignored, so this method always returns true for a valid instance.
      base.clearInstanceParameters(instance);

      using (CElementParameters eh = new CElementParameters(instance)) {
        if (isRemoveAllJaldeMexData) {
          eh.resetValue((CSharedParamId)CElectricalParamGenerator.CParamGUID.ELECTRICAL_COMPONENT_CODE);
          eh.resetValue((CSharedParamId)CElectricalParamGenerator.CParamGUID.UNIFORMAT_CODE);
          eh.resetValue((CSharedParamId)CElectricalParamGenerator.CParamGUID.SCHNEIDER_CODE);
          eh.resetValue((CSharedParamId)CElectricalParamGenerator.CParamGUID.CITECTCODE);
          eh.resetValue((CSharedParamId)CElectricalParamGenerator.CParamGUID.LOCATION_FACILITY);
        }
      }
      GC.KeepAlive(this);
      return true;
    }

  }
}
