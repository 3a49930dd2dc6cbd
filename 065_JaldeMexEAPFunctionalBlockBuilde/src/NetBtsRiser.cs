/*
 * Defines the riser variant of NetBtsDistribution, which also implements IManualControllable and
 * which FunctionalBunchFactory routes to BtsRiserBunch by exact type. It holds a set of private
 * string fields, each starting empty except _isSolutionLocked, which starts as "False".
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public class NetBtsRiser : NetBtsDistribution, IManualControllable
    {        
        /// <summary>
        /// Ignores strCompType and returns NetBtsDistribution, so code keyed on this value treats a
        /// riser like its base type.
        /// </summary>
        public override ElectricalNetworkComponentTypeEnumeration GetComponetType(string strCompType)
        {
            return ElectricalNetworkComponentTypeEnumeration.NetBtsDistribution;
        }

        Dictionary<string, string> polarityMap = new Dictionary<string, string>();

        private string _ks = "";

        private string _kVA = "";
        private string _kVAR = "";
        private string _ikmax = "";
        private string _ikmin = "";
        private string _ief = "";

        private string _current = string.Empty;
        private string _powerSupplyLocation = String.Empty;
        private string _requestedIP = string.Empty;
        private string _requestedIk = String.Empty;
        private string _feedersDistribution = string.Empty;
        private string _ambientTemperatureAir = string.Empty;
        private string _applicationTypeOf = string.Empty;
        private string _coordinationWithCircuitBreaker = string.Empty;
        private string _length = String.Empty;
        private string _phaseConductorCore = string.Empty;
        private string _deltaUMax = string.Empty;
        private string _polarity = String.Empty;
        private string _THDi3 = String.Empty;
        private string _sea = string.Empty;
        private string _rating = "";
        private string _designation = "";
        private string _range = string.Empty;
        private string _constitution = string.Empty;
        /// <summary>
        /// Kept as text, not bool, so reading it needs a string comparison or a parse.
        /// </summary>
        private string _isSolutionLocked = "False";
        private string _productSelectionHyperlink = string.Empty;
    }
}
