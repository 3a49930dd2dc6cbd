/*
 * Copies project-wide parameters onto the single-line-diagram component held in Base. Each public
 * SetParameters call hands Base to a private overload chosen by the component's run-time type.
 * That overload writes one value, a maximum voltage drop or a target power factor, into an
 * attribute in the working drawing database. The attribute tag is the upper-cased name of the
 * matching net-model property, so loads, motors and cables write DELTAUMAX and capacitors write
 * TARGETCOSPHI.
 */
using System;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites {
  /// <summary>
  /// Responsible for the propogation of project parameters from form to this
  /// drawing context.
  /// </summary>
  class SLDProjectParameterPropogator {

    private readonly SLDComponent Base = null;

    public SLDProjectParameterPropogator(SLDComponent comp) {
      Base = comp;
    }

    private void SetParameters(SLDCable ca, CablesParameters cp) {
      string propName = GetPropName((NetLoad net) => net.DeltaUMax);
      ca.UpdateAttribute(HostApplicationServices.WorkingDatabase, propName.ToUpper(), cp.CablesMaxDeltaU.ToString(), true);
    }

    private void SetParameters(SLDLoad cl, LoadParameters lp) {
      string propName = GetPropName((NetLoad net) => net.DeltaUMax);
      cl.UpdateAttribute(HostApplicationServices.WorkingDatabase, propName.ToUpper(), lp.PassiveLoadsMaxDeltaU.ToString(), true);
    }

    private void SetParameters(SLDSocketLoad sl, LoadParameters lp) {
      string propName = GetPropName((NetLoad net) => net.DeltaUMax);
      sl.UpdateAttribute(HostApplicationServices.WorkingDatabase, propName.ToUpper(), lp.SockectsMaxDeltaU.ToString(), true);
    }

    private void SetParameters(SLDAsynchronousMotor ml, LoadParameters lp) {
      string propName = GetPropName((NetAsynchronousMotor net) => net.DeltaUMax);
      ml.UpdateAttribute(HostApplicationServices.WorkingDatabase, propName.ToUpper(), lp.MotorsMaxDeltaU.ToString(), true);
    }

    private void SetParameters(SLDCapacitor cp, ElectricalNetworkParameters ep) {
      string propName = GetPropName((NetCapacitor net) => net.TargetCosPhi);
      cp.UpdateAttribute(HostApplicationServices.WorkingDatabase, propName.ToUpper(), ep.TargetCosPhi.ToString(), true);
    }

    private void SetParameters(SLDCircuitBreaker cb, SwitchgearParameters sg) {
    }

    /// <summary>
    /// Takes the member name from the lambda's body, so net =&gt; net.DeltaUMax yields "DeltaUMax".
    /// This keeps each tag tied to the property name in code rather than to a typed string.
    /// </summary>
    private string GetPropName<TNetComponent>(System.Linq.Expressions.Expression<Func<TNetComponent,string>> expr) {
      var node = expr.Body as System.Linq.Expressions.MemberExpression;
      return node.Member.Name;
    }

    #region execute
    
    public void SetParameters(CablesParameters cp) {
      // Casting to dynamic defers the choice of overload to run time. If the component's type has
      // no overload for this kind of parameter, the call throws.
      dynamic td = Base;
      SetParameters(td, cp);
    }

    public void SetParameters(LoadParameters lp) {
      dynamic td = Base;
      SetParameters(td, lp);
    }

    public void SetParameters(SwitchgearParameters cp) {
      dynamic td = Base;
      SetParameters(td, cp);
    }

    public void SetParameters(ElectricalNetworkParameters ep) {
      dynamic td = Base;
      SetParameters(td, ep);
    }

    #endregion


  }

}
