/*
 * Runs a power-sum calculation over every load bunch in the topology. If the calculation throws,
 * the exception message becomes a single defect. That defect is tied to the load bunch with the
 * highest GetLoad value and placed at that load's terminal in the synchronized list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.CSRegistration;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Class that implements validation rules
    /// </summary>
    class LoadPowerSumValidator : BaseValidator
    {
        public LoadPowerSumValidator(Database db) : base(db)
        {
        }

        private double GetPr(LoadBunch lb)
        {
            return lb.GetLoad();
        }

        private LoadBunch FindHighestLoad(List<LoadBunch> loads)
        {
            var val = loads.Max(x => GetPr(x));
            // Ties go to the first load in list order: loads of 5, 8 and 8 select the first 8.
            var result = loads.First(x => GetPr(x).Equals(val));

            return result;
        }

       
        /// <summary>
        /// validate DistributionBunch
        /// </summary>
        public List<Defect> Validate(SLDTopology topology)
        {
            var result = new List<Defect>();

            var p = new PowerSumCalculation();
            
            var fbList = topology.FlatFBList.Where(x => x is LoadBunch).ToList();

            var loads = new List<LoadBunch>();

            try
            {
                fbList.ForEach(fb => loads.Add(fb as LoadBunch));
                
                // perform only power sum calculation - without making the check
                p.ValidateModel(loads, true);
            }
            catch (Exception ex)
            {
                var specificText = String.Format(CompositeApplicationResource.Msg_PowerValidation, ex.Message);
                
                var x = FindHighestLoad(loads);
                

                // The chosen bunch is treated as a passive load bunch. Its load's handle string is
                // parsed as hexadecimal and matched against the handles in the synchronized list
                // to find the terminal point.
                var passLoad = x as PassiveLoadBunch;
                var handleValue = Convert.ToInt64(((NetComponent)passLoad.Load).Handle, 16);
                var handle = new Handle(handleValue);

                var sldComp = topology.SynchronizedList.Find(l => l.Handle == handle);

                result.Add(new PowerSumError(sldComp.Terminal.Point, sldComp.Handle, specificText));
            }

            return result;
        }
    }
}
