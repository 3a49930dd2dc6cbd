/*
 * Models the operating conditions of browsed products and feeds them into the product calculators.
 * COperationPoint stores one process's flow, total pressure, derived velocity and optional
 * COperationPointLimits, and addOperationPoint keeps CProcessInfo to at most one point per
 * processId. CProductProcessInfo pairs a product item with a CProcessInfo and its connection size.
 * Each of its calculator properties fetches the calculator and pushes the stored points in model
 * units before returning it. CProcessPresentation holds per-process unit sets and extension
 * methods that apply them to each calculator type, while getPresentationValues converts a single
 * point's model values on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MagiQpdSrv;
using QProductBrowse.Interfaces;

namespace QProductBrowse.Common
{
  /// <summary>
  /// Represents an operation point for a specific flow product process.
  /// </summary>
  /// <remarks>
  /// Not all public members are always used, depends on the process type.
  /// </remarks>
  public class COperationPoint
  {
    private float m_qvls;
    private float m_dpTotpa;
    private float m_adjustment;
    private bool m_roundToNearest;

    private float m_vms;
    private float m_totalSoundPwr;
    private processId m_process;

    /// <summary>
    /// Flow, pressure, velocity, sound and adjustment stay at their default 0 and the process id is
    /// set to 0; limits get a fresh empty instance, so no two points share one.
    /// </summary>
    public COperationPoint()
    {
        processId = 0;
        limits    = COperationPointLimits.empty;

        m_roundToNearest = true;
    }

    /// <summary>
    /// Unlike the default constructor, this derives the velocity when cs is non-null; adjustment
    /// stays 0.
    /// </summary>
    public COperationPoint(processId prId, float qvls, float dpTotpa, CConnectionSize cs)
    {
      init(prId, qvls, dpTotpa, cs);
      limits = COperationPointLimits.empty;

      m_roundToNearest = true;
    }

    public float adjustment
    {
      get { return m_adjustment; }
      set { m_adjustment = value; }
    }

    public bool roundToNearestCurve
    {
      get { return m_roundToNearest; }
      set { m_roundToNearest = value; }
    }

    /// <summary>
    /// qv_ls obtained directly by reply from QProductLib; Not readily presentation value!
    /// </summary>
    public float qv_ls
    {
      get { return m_qvls; }
      private set { m_qvls = value; }
    }

    /// <summary>
    /// Velocity. Available only for pearls or other equal velocity cases. Unit should be m/s.
    /// </summary>
    public float v_ms
    {
      get { return m_vms; }
      private set { m_vms = value; }
    }

    /// <summary>
    /// dpTot_pa obtained directly by reply from QProductLib; Not readily presentation value!
    /// </summary>
    public float dpTot_pa
    {
      get { return m_dpTotpa; }
      set { m_dpTotpa = value; }
    }

    /// <summary>
    /// Total sound power level. Presentation or model values. Consumer should know what it expects.
    /// </summary>
    public float totalSound
    {
      get { return m_totalSoundPwr; }
      set { m_totalSoundPwr = value; }
    }

    public processId processId
    {
      get { return m_process; }
      set { m_process = value; }
    }

    public COperationPointLimits limits { get; set; }

    /// <summary>
    /// Returns presentation values of this operation point. Eg. for Qv and Dp.
    /// </summary>
    /// <param name="qv"></param>
    /// <param name="dp"></param>
    /// <param name="v"></param>
    /// <param name="units">Optional. Units to use. If not provided CUnits:current is used.</param>
    /// <returns>true on success; false if units conversion is not possible</returns>
    public bool getPresentationValues(out float qv, out float dp, out float v, CUnits units = null)
    {
      if (units == null)
      {
        units = CUnits.current;
      }

      double dQv = this.qv_ls;
      double dDp = this.dpTot_pa;
      double dV  = this.v_ms;

      qv = this.qv_ls;
      dp = this.dpTot_pa;
      v  = this.v_ms;

      bool allConversionsOk = units.convertQvUnits(this.processId, false, ref dQv);
      if (!units.convertDpUnits(this.processId, false, ref dDp))
      {
        allConversionsOk = false;
      }

      if (!units.convertVeUnits(this.processId, false, ref dV))
      {
        allConversionsOk = false;
      }

      if (allConversionsOk)
      {
        qv = (float)dQv;
        dp = (float)dDp;
        v  = (float)dV;
      }

      return allConversionsOk;
    }

    /// <summary>
    /// Copies flow, velocity, pressure, process and sound, but leaves this point's adjustment and
    /// roundToNearestCurve as they were. Limits is a class, so both points then share one limits
    /// object, and a setThrottling on either shows in both.
    /// </summary>
    public void copyFrom(COperationPoint op)
    {
      this.m_qvls   = op.m_qvls;
      this.m_vms    = op.m_vms;
      this.m_dpTotpa = op.m_dpTotpa;
      this.m_process = op.m_process;
      this.m_totalSoundPwr = op.m_totalSoundPwr;
      this.limits    = op.limits;
    }

    /// <summary>
    /// Flow = velocity × area × 1000, using the area from CCommonUtils.area_m2; e.g. 2 m/s through
    /// an area of 0.01 gives 2 × 0.01 × 1000 = 20. A null connection size yields 0 instead of
    /// throwing.
    /// </summary>
    public static float velocityToFlow(float vm_s, CConnectionSize cs)
    {
      if (cs != null)
      {
        double area = QProductBrowse.Common.CCommonUtils.area_m2(cs);
        double d = ((double)vm_s) * area * 1000d;
        return (float)d;
      }

      return 0f;
    }

    /// <summary>
    /// Inverse of velocityToFlow: 20 with an area of 0.01 gives 20 / 1000 / 0.01 = 2. Returns 0 for
    /// a null cs; a zero area gives an infinite or NaN result rather than an exception, since this
    /// is floating-point division.
    /// </summary>
    public static float flowToVelocity(float qvls, CConnectionSize cs)
    {
      if (cs != null)
      {
        double area = QProductBrowse.Common.CCommonUtils.area_m2(cs);
        double d = ((double)qvls / 1000d) / area;
        return (float)d;
      }

      return 0f;
    }

    public void init(processId prId, float qvls, float dpTotpa, CConnectionSize cs)
    {
      setQv(qvls, cs);
      dpTot_pa  = dpTotpa;
      processId = prId;
    }

    public void init(processId prId, float qvls, float dpTotpa, float adjstmnt, CConnectionSize cs)
    {
      // Delegates to the four-argument init, so the velocity rule of setQv applies here too, and
      // only then sets the adjustment.
      init(prId, qvls, dpTotpa, cs);
      adjustment = adjstmnt;
    }

    public bool isInDpRange(float dpMin_pa, float dpMax_pa)
    {
      // Both bounds are inclusive: with a range of 100 to 300, dp values of 100 and 300 both pass.
      return this.dpTot_pa >= dpMin_pa && this.dpTot_pa <= dpMax_pa;
    }

    public bool isInFlowRange(float qvMin_ls, float qvMax_ls)
    {
      return this.qv_ls >= qvMin_ls && this.qv_ls <= qvMax_ls;
    }

    /// <summary>
    /// Velocity is never set on its own; it is derived here from the flow and connection area. A
    /// null cs leaves it at its previous value, which is 0 on a new point.
    /// </summary>
    public void setQv(float qvls, CConnectionSize cs)
    {
      qv_ls = qvls;

      if (cs != null)
      {
        v_ms = QProductBrowse.Common.COperationPoint.flowToVelocity(qvls, cs);
      }
    }

    public void setAdjustment(float adjustment, bool roundToNearestCurve)
    {
      this.adjustment = adjustment;
      this.roundToNearestCurve = roundToNearestCurve;
    }
  }

  /// <summary>
  /// Represents operational limits for a given operation point. Eg. damper full close.
  /// </summary>
  public class COperationPointLimits
  {
    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="ol">Damper full open position adjustment value.</param>
    /// <param name="cl">Damper full closed position adjustment value.</param>
    public COperationPointLimits(float ol, float cl, float dpmin, float dpmax)
    {
      // Unlike setThrottling and setDpRange, this stores the values without checking their order,
      // so reversed values produce limits whose isThrottlingSet or isDpRangeSet is false.
      openLimit  = ol;
      closeLimit = cl;
      dpMin_pa   = dpmin;
      dpMax_pa   = dpmax;
    }

    /// <summary>
    /// Ctor
    /// </summary>
    private COperationPointLimits()
    {
      // Private, so callers get an unset instance only through empty; both pairs start at 0.
      resetThrottling();
      resetDpRange();
    }

    /// <summary>
    /// Initialized to 0 meaning not been set.
    /// </summary>
    public float openLimit { get; private set; }
    public float closeLimit { get; private set; }

    public float dpMin_pa { get; private set; }
    public float dpMax_pa { get; private set; }

    /// <summary>
    /// If also openLimit and closeLimit are not 0 then throttling has been set.
    /// </summary>
    public bool isThrottlingSet
    {
      get
      {
        // Throttling counts as set only when closeLimit exceeds openLimit by more than 0.00001:
        // open 0.2 and close 0.8 give 0.6 and true, while both at 0 give false.
        return (this.closeLimit - this.openLimit > 0.00001);
      }
    }

    public bool isDpRangeSet
    {
      get
      {
        // Same rule for the pressure range: 50 and 250 give 200 and true, while the reset values 0
        // and 0 give false.
        return (this.dpMax_pa - this.dpMin_pa > 0.00001);
      }
    }

    public static COperationPointLimits empty
    {
      get
      {
        // Returns a new instance on every read, so points that take it never share or alter a
        // common empty object.
        return new COperationPointLimits();
      }
    }

    public void resetThrottling()
    {
      openLimit = 0.0F;
      closeLimit = 0.0F;
    }

    public void resetDpRange()
    {
      dpMin_pa = 0f;
      dpMax_pa = 0f;
    }

    public bool setThrottling(float ol, float cl)
    {
      // Requires open strictly below close; otherwise it returns false and keeps the previous
      // limits. A gap of 0.000005 is accepted here, yet isThrottlingSet still reports false.
      if (ol < cl)
      {
        openLimit = ol;
        closeLimit = cl;
        return true;
      }
      return false;
    }

    public bool setDpRange(float dpmin_pa, float dpmax_Pa)
    {
      // Same rule as setThrottling: equal or reversed bounds are rejected and the previous range
      // stays.
      if (dpmin_pa < dpmax_Pa)
      {
        this.dpMin_pa = dpmin_pa;
        this.dpMax_pa = dpmax_Pa;
        return true;
      }
      return false;
    }
  }

 /// <summary>
 /// Represents operation conditions for a flow product item, or a fusion of flow product items.
 /// </summary>
  public class CProcessInfo
  {
      /// <summary>
      /// Kept unique by processId through addOperationPoint; operationPointAt, flowProduct and
      /// pumpProduct rely on its list order.
      /// </summary>
      private List<COperationPoint> m_operationPoints;
      /// <summary>
      /// Chains to the private constructor first, so the list exists before the point is added.
      /// </summary>
      public CProcessInfo(COperationPoint op)
          : this()
      {
          addOperationPoint(op);
      }

      public bool isEmpty
      {
          get { return m_operationPoints.Count == 0; }
      }

      public int operationPointCount
      {
          get
          {
              return m_operationPoints.Count;
          }
      }

      public IEnumerable<COperationPoint> operationPoints
      {
          get
          {
            return m_operationPoints;
          }
      }

      /// <summary>
      /// Returns null rather than throwing when no point has that process id.
      /// </summary>
      public COperationPoint this[processId process]
      {
          get
          {
              return operationPointByProcess(process);
          }
      }

      public static CProcessInfo empty
      {
          get
          {
              // A new, separate instance on each read, so filling one never affects another.
              return new CProcessInfo();
          }
      }


      public unitId qvUnitId
      {
        get;
        set;
      }

      public unitId dpUnitId
      {
        get;
        set;
      }

      public void addOperationPoint(COperationPoint op)
      {
          if (op == null)
          {
              throw new ArgumentNullException("op");
          }

          // Replacing removes the old point and appends the new one at the end, so the order
          // changes: points [supplyAir, extractAir] plus a new supplyAir become [extractAir,
          // supplyAir].
          COperationPoint existing = this[op.processId];
          if (existing != null)
          {
              m_operationPoints.Remove(existing);
          }

          m_operationPoints.Add(op);
      }

      public COperationPoint addOperationPoint(processId pri, float qv_ls, float dp_pa, float adjustment, CConnectionSize cs)
      {
          // Builds a point with unset limits and returns it, so the caller can still set limits or
          // rounding on the stored object.
          var op = new COperationPoint();
          op.init(pri, qv_ls, dp_pa, adjustment, cs);

          this.addOperationPoint(op);
          return op;
      }

      public void copyFrom(CProcessInfo prInfo)
      {
          // Merges rather than replaces: each source point is copied into a new COperationPoint,
          // points here with the same process are replaced and the others stay. The copies keep
          // adjustment 0 and roundToNearestCurve true from the default constructor, and they share
          // the source's limits objects.
          foreach (COperationPoint op in prInfo.m_operationPoints)
          {
              var newOp = new COperationPoint();
              newOp.copyFrom(op);

              this.addOperationPoint(newOp);
          }
      }

      public bool hasOperationPoint(processId process)
      {
          return (this[process] != null);
      }

      public COperationPoint operationPointByProcess(processId process)
      {
          // The deferred query runs twice, once for Count and once for FirstOrDefault; since
          // addOperationPoint keeps process ids unique, at most one point can match.
          var results = from op in m_operationPoints
                        where op.processId == process
                        select op;

          if (results.Count() > 0)
          {
              return results.FirstOrDefault();
          }

          return null;
      }

      public COperationPoint operationPointAt(int index)
      {
        // Index follows list order as changed by replacements; an index outside 0 to
        // operationPointCount - 1 throws ArgumentOutOfRangeException from List.
        return this.m_operationPoints[index];
      }

      private CProcessInfo()
      {
        this.m_operationPoints = new List<COperationPoint>();
      }
  }

    /// <summary>
    /// Contains presentation units information for each availabe process of this application.
    /// </summary>
    internal static class CProcessPresentation
    {
        /// <summary>
        /// Filled by the static constructor with the CUnits.current lookup for five processes; the
        /// apply methods read their unit ids from these entries.
        /// </summary>
        private static Dictionary<processId, CUnits> sm_presenUnits;
        private static CUnits sm_radiatorUnits;

        /// <summary>
        /// Runs before the class is first used, so every apply method sees the five entries.
        /// </summary>
        static CProcessPresentation()
        {
            sm_presenUnits = new Dictionary<processId, CUnits>();
            sm_presenUnits[processId.airSystem]  = CUnits.current;
            sm_presenUnits[processId.supplyAir]  = CUnits.current;
            sm_presenUnits[processId.extractAir] = CUnits.current;
            sm_presenUnits[processId.pumphead]   = CUnits.current;
            sm_presenUnits[processId.radiator]   = CUnits.current;

            sm_radiatorUnits = CUnits.current;
        }

#region SET
        /// <summary>
        /// Sets presentation units used for Ventilation products. All running and future instances are affected.
        /// </summary>
        /// <param name="qvUnit"></param>
        /// <param name="dpUnit"></param>
        /// <param name="veUnit"></param>
        public static void setVentilationPresentationUnits(unitId qvUnit, unitId dpUnit, unitId veUnit)
        {
            // Changes CUnits.current directly; a calculator receives the new ids only when an
            // apply method is run for it.
            CUnits.current.airQvUnitId = qvUnit;
            CUnits.current.airDpUnitId = dpUnit;
            CUnits.current.airVeUnitId = veUnit;
        }

        /// <summary>
        /// Sets presentation units used for Piping products. All running and future instances are affected.
        /// </summary>
        /// <param name="qvUnit"></param>
        /// <param name="dpUnit"></param>
        /// <param name="veUnit"></param>
        public static void setPipingPresentationUnits(unitId qvUnit, unitId dpUnit, unitId veUnit)
        {
            CUnits.current.liqQvUnitId = qvUnit;
            CUnits.current.liqDpUnitId = dpUnit;
            CUnits.current.liqVeUnitId = veUnit;
        }

        /// <summary>
        /// Sets presentation units used for Radiator products. All running and future instances are affected.
        /// </summary>
        /// <param name="massUnit"></param>
        /// <param name="powerUnit"></param>
        /// <param name="tempUnit"></param>
        /// <param name="volUnit"></param>
        public static void setRadiatorPresentationUnits(unitId massUnit, unitId powerUnit, unitId tempUnit, unitId volUnit)
        {
            CUnits.current.massUnitId  = massUnit;
            CUnits.current.powerUnitId = powerUnit;
            CUnits.current.tempUnitId  = tempUnit;
            CUnits.current.volUnitId   = volUnit;
        }
#endregion SET

#region APPLY
        /// <summary>
        /// Set active presentation units for this flow product.
        /// </summary>
        /// <param name="fpc"></param>
        public static void applyActivePresentationUnits(this CFlowProductCalculator fpc)
        {
            // The calculator fills the array with the processes its diagram uses; ids missing from
            // the table are skipped.
            processId[] procIds = new processId[]{};
            fpc.getProcessIdsForDiagram(ref procIds);

            foreach (processId procId in procIds)
            {
                if (sm_presenUnits.ContainsKey(procId))
                {
                    // Liquid unit ids go to pumphead and radiator, air ids to every other listed
                    // process.
                    if (procId == processId.pumphead || procId == processId.radiator)
                    {
                        fpc.setQvPresentationUnit(procId, sm_presenUnits[procId].liqQvUnitId);
                        fpc.setDpPresentationUnit(procId, sm_presenUnits[procId].liqDpUnitId);
                        fpc.setVePresentationUnit(procId, sm_presenUnits[procId].liqVeUnitId);
                    }
                    else
                    {
                        fpc.setQvPresentationUnit(procId, sm_presenUnits[procId].airQvUnitId);
                        fpc.setDpPresentationUnit(procId, sm_presenUnits[procId].airDpUnitId);
                        fpc.setVePresentationUnit(procId, sm_presenUnits[procId].airVeUnitId);
                    }
                }
            }
        }

        /// <summary>
        /// Sets active presentation units for this radiator object. 
        /// Radiator objects should be instantiated after this class.
        /// </summary>
        /// <param name="rpc"></param>
        public static void applyActivePresentationUnits(this CRadiatorCalculator rpc)
        {
            // Uses the separate radiator entry, not the per-process table; if it is null, all four
            // setters are skipped.
            if (sm_radiatorUnits != null)
            {
                rpc.setMassFlowPresentationUnit(sm_radiatorUnits.massUnitId);
                rpc.setPowerPresentationUnit  (sm_radiatorUnits.powerUnitId);
                rpc.setTemperaturePresentationUnit(sm_radiatorUnits.tempUnitId);
                rpc.setVolumePresentationUnit (sm_radiatorUnits.volUnitId);
            }
        }

        public static void applyActivePresentationUnits(this CAHUCalculator apc)
        {
            // Applies the air units of the first air process met while enumerating the table and
            // then stops, so an AHU calculator gets a single qv and dp unit pair.
            foreach (KeyValuePair<processId, CUnits> pair in sm_presenUnits)
            {
                if (pair.Key == processId.airSystem || pair.Key == processId.supplyAir || pair.Key == processId.extractAir)
                {
                    apc.setQvPresentationUnit(pair.Value.airQvUnitId);
                    apc.setDpPresentationUnit(pair.Value.airDpUnitId);
                    break;
                }
            }
        }

        /// <summary>
        /// Sets active presentation units for this pump object. 
        /// </summary>
        /// <param name="ppc"></param>
        public static void applyActivePresentationUnits(this CPumpCalculator ppc)
        {
            // Only the pumphead entry's liquid units are applied.
            foreach (KeyValuePair<processId, CUnits> pair in sm_presenUnits)
            {
                if (pair.Key == processId.pumphead)
                {
                    ppc.setQvPresentationUnit(pair.Value.liqQvUnitId);
                    ppc.setDpPresentationUnit(pair.Value.liqDpUnitId);
                    break;
                }
            }
        }
#endregion APPLY

    }

  /// <summary>
  /// Contains all operating info for a product under one product line flow process.
  /// </summary>
  public class CProductProcessInfo
  {
      public CProductProcessInfo(IProductItem pi, CProcessInfo prInfo)
      {
          m_prItem     = pi;
          m_processInfo = prInfo;

          // Asks the product searcher for the item's connection size; on failure m_conSize becomes
          // null, which makes flowProduct pass flow or velocity without a connection size.
          CProductSearchItem psi = m_prItem.productItem;
          m_conSize = new CConnectionSize();
          if (!CProductSearchManager.instance.productSearcher.getConnectionSizeOf(ref psi, ref m_conSize))
          {
              m_conSize = null;
          }
      }

      public CProductProcessInfo(IProductItem pi): this(pi, CProcessInfo.empty)
      {
          // The chained constructor has already run, so m_prItem and m_processInfo are set before
          // processIds is read. processIds may call flowProduct, which returns early because the
          // process info is still empty. Each listed process then gets a zero point with no
          // connection size, so its velocity is 0 too.
          foreach (processId procId in processIds)
          {
              this.m_processInfo.addOperationPoint(procId, 0.0f, 0.0f, 0.0f, null);
          }
      }

      public CConnectionSize connectionSize
      {
          get { return m_conSize; }
      }

      public CProcessInfo processInfo
      {
          get { return m_processInfo; }
      }

      public CAHUCalculator ahuProduct
      {
          get
          {
              // The calculator is fetched into m_apc on every read and the supply and extract
              // points are pushed again, so the returned object reflects the current process info.
              CProductItemUtils.getAhuProductOf(m_prItem.productItem, ref m_apc);
              if (m_processInfo.hasOperationPoint(processId.supplyAir))
              {
                  COperationPoint op = m_processInfo[processId.supplyAir];
                  m_apc.setOperationPointInModelUnits(systemTypeId.ahuSupplyAir, op.qv_ls, op.dpTot_pa);
              }

              if (m_processInfo.hasOperationPoint(processId.extractAir))
              {
                  COperationPoint op = m_processInfo[processId.extractAir];
                  m_apc.setOperationPointInModelUnits(systemTypeId.ahuExtractAir, op.qv_ls, op.dpTot_pa);
              }

              return m_apc;
          }
      }

      public CFlowProductCalculator flowProduct
      {
        get
        {
          CProductItemUtils.getFlowProductOf(m_prItem.productItem, ref m_fpc);
          // With no points, the calculator is returned as fetched; this is the path taken while
          // the single-argument constructor reads processIds.
          if (m_processInfo.isEmpty)
          {
            return m_fpc;
          }

          for (int i = 0; i < m_processInfo.operationPointCount; ++i)
          {
            COperationPoint op = m_processInfo.operationPointAt(i);
            // With a known connection size, the flow goes with it. Otherwise, velocity-modelled
            // processes get v_ms, which is non-zero only if setQv had a connection size.
            if (m_conSize != null)
            {
              m_fpc.setOperationPointInModelUnitsCs(op.processId, op.qv_ls, op.dpTot_pa, m_conSize);
            }
            else
            {
              float qv = op.qv_ls;
              if (m_fpc.isVelocityBasedModelled(op.processId))
              {
                qv = op.v_ms;
              }

              m_fpc.setOperationPointInModelUnits(op.processId, qv, op.dpTot_pa);
            }

            // Limits are pushed only when set: open 0.1 and close 0.9 call
            // setRecommendedAdjustmentRange(0.1, 0.9), while an empty limits object sends nothing.
            if (op.limits != null)
            {
              if (op.limits.isThrottlingSet)
              {
                m_fpc.setRecommendedAdjustmentRange(op.limits.openLimit, op.limits.closeLimit);
              }
              if (op.limits.isDpRangeSet)
              {
                m_fpc.setRecommendedDpRange_pa(op.limits.dpMin_pa, op.limits.dpMax_pa);
              }
            }
          }

          return m_fpc;
        }
      }

    public CPumpCalculator pumpProduct
    {
        get
        {
            CProductItemUtils.getPumpProductOf(m_prItem.productItem, ref m_ppc);
            if (!m_processInfo.isEmpty)
            {
                // Uses only the first point in list order, whatever its process id.
                COperationPoint op = m_processInfo.operationPointAt(0);
                m_ppc.setOperationPointInModelUnits(op.qv_ls, op.dpTot_pa);
            }

            return m_ppc;
        }
    }

    public CRadiatorCalculator radiatorProduct
    {
      get
      {
        // No operation points are pushed to the radiator calculator.
        CProductItemUtils.getRadiatorProductOf(m_prItem.productItem, ref m_rpc);
        return m_rpc;
      }
    }

    public List<processId> processIds
    {
        get
        {
            // Rebuilt on every read; an item of none of the four kinds gives an empty list.
            List<processId> processIds = new List<processId>();
            if (CProductItemUtils.isFlowProductItem(m_prItem.productItem))
            {
                processId[] procIds = new processId[]{};
                flowProduct.getProcessIdsForDiagram(ref procIds);
                foreach (processId pr in procIds)
                {
                    processIds.Add(pr);
                }
            }
            else if (CProductItemUtils.isRadiatorProductItem(m_prItem.productItem) || CProductItemUtils.isPumpProductItem(m_prItem.productItem))
            {
                bool isRadiatorProduct = CProductItemUtils.isRadiatorProductItem(m_prItem.productItem);
                // The process is found by drawing a small test diagram into memory, and success
                // adds pumphead for both radiators and pumps. The || short-circuits, so a radiator
                // whose drawing fails never tries the pump drawing.
                if (m_prItem.productItem.mayHasDiagram())
                {
                    CDiagram diag = new CDiagram();
                    System.IO.MemoryStream mstr = new System.IO.MemoryStream();
                    if (
                        (isRadiatorProduct && this.radiatorProduct.drawPowerDiagramPng(ref diag, ref mstr, 30.0F, 50.0F, (short)50, (short)50)) ||
                        (!isRadiatorProduct && this.pumpProduct.drawTechDiagramPng(ref diag, ref mstr, (short)50, (short)50))
                      )
                    {
                        mstr.Close();
                        processIds.Add(processId.pumphead);
                    }
                }
            }
            else if (CProductItemUtils.isAHUProductItem(m_prItem.productItem)) // AHU dimensions should not have CO's or any flow computing needed per process.
            {
                // Each check reads ahuProduct again, which refetches the calculator and pushes the
                // stored points.
                if (ahuProduct.hasSupplyAir())
                {
                    processIds.Add(processId.supplyAir);
                }
                if (ahuProduct.hasExtractAir())
                {
                    processIds.Add(processId.extractAir);
                }
            }

            return processIds;
        }
    }

        public void copyProcessFrom(CProductProcessInfo other)
        {
            // Merges the other item's points into this process info: same-process points are
            // replaced and the others stay.
            this.m_processInfo.copyFrom(other.m_processInfo);
        }


        private IProductItem m_prItem;
        private CProcessInfo m_processInfo;
        private CFlowProductCalculator m_fpc;
        private CRadiatorCalculator m_rpc;
        private CAHUCalculator m_apc;
        private CPumpCalculator m_ppc;
        private CConnectionSize m_conSize;
    }
}
