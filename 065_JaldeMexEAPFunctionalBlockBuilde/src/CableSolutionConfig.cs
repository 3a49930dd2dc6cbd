namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Class to represent CableSolutionConfig
    /// </summary>
    public class CableSolutionConfig
    {
        /// <summary>
        /// Gets or sets the Insulation value of cable
        /// </summary>
        public string Insulation { get; set; }

        /// <summary>
        /// Gets or sets the cable conductors of the cable
        /// </summary>
        public string CableConductors { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether multi-conductor cable is available
        /// </summary>
        public bool IsMultiConductor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether cable has separated primary equipment
        /// </summary>
        public bool HasSeparatedPE { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether cable has neutral
        /// </summary>
        public bool HasNeutral { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether cable has primary equipment
        /// </summary>
        public bool HasPE { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether cable has separated neutral
        /// </summary>
        public bool HasPEN { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether cable has reduced neutral
        /// </summary>
        public bool HasReducedNeutral { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether cable has insulated conductor
        /// </summary>
        public bool IsInsulatedConductor { get; set; }

        /// <summary>
        /// Gets or sets the cable phase conductor core
        /// </summary>
        public string PhaseConductorCore { get; set; }

        /// <summary>
        /// Gets or sets the cable neutral conductor core
        /// </summary>
        public string NeutralConductorCore { get; set; }

        /// <summary>
        /// Gets or sets the cable primary equipment conductor core
        /// </summary>
        public string PeConductorCore { get; set; }

        /// <summary>
        /// Gets or sets the cable phase cross section
        /// </summary>
        public string PhaseCrossSection { get; set; }

        /// <summary>
        /// Gets or sets the cable number of conductor
        /// </summary>
        public string PhaseCondutorNumberof { get; set; }

        /// <summary>
        /// Gets or sets the value of cable neutral cross section
        /// </summary>
        public double NeutralSection { get; set; }

        /// <summary>
        /// Gets or sets the Regulation Area
        /// IEC
        /// UL489 and CSA
        /// Regional support. To check whether the framework code is different for different market
        /// </summary>
        public string RegulationArea { get; set; }

        /// <summary>
        /// Gets or sets the language of the cable
        /// Language is based on the EAP
        /// </summary>
        public string Language { get; set; }
    }
}
