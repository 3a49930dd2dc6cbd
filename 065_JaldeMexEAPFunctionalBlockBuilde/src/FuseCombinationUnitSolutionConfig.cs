namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System;

    /// <summary>
    /// Class to represent FuseCombinationUnitSolutionConfig
    /// </summary>
    [Serializable]
    public class FuseCombinationUnitSolutionConfig
    {
        /// <summary>
        /// Gets or sets a value indicating whether Fuse carrier is available.
        /// </summary>
        public string HasFuseCarrier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether neutral fuse is available.
        /// </summary>
        public string HasNeutralFuse { get; set; }

        /// <summary>
        /// Gets or sets technology.
        /// </summary>
        public string Technology { get; set; }

        /// <summary>
        /// Gets or sets FuseTypeOf.
        /// </summary>
        public string FuseTypeOf { get; set; }

        /// <summary>
        /// Gets or sets FuseSize.
        /// </summary>
        public string FuseSize { get; set; }

        /// <summary>
        /// Gets or sets PhaseRating.
        /// </summary>
        public double PhaseRating { get; set; }

        /// <summary>
        /// Gets or sets NeutralRating.
        /// </summary>
        public double NeutralRating { get; set; }

        /// <summary>
        /// Gets or sets FuseCarrierRange.
        /// </summary>
        public string FuseCarrierRange { get; set; }

        /// <summary>
        /// Gets or sets FuseCarrierDesignation.
        /// </summary>
        public string FuseCarrierDesignation { get; set; }

        /// <summary>
        /// Gets or sets FuseCarrierPolarity.
        /// </summary>
        public string FuseCarrierPolarity { get; set; }

        /// <summary>
        /// Gets the Regulation Area
        /// IEC
        /// UL489 and CSA
        /// Regional support. To check whether the framework code is different for different market
        /// </summary>
        public string RegulationArea { get; set; }

        /// <summary>
        /// Gets the Language of the fuse combination unit
        /// Language is based on the EAP
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets GetFuseCombinationUnitValuesEnum.
        /// </summary>
        public string GetFuseCombinationUnitValuesEnum { get; set; }

        /// <summary>
        /// Gets or sets InputVoltage.
        /// </summary>
        public int InputVoltage { get; set; }
    }

}
