namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System;

    /// <summary>
    /// Class to represent BtsSolutionConfig
    /// </summary>
    public class BtsSolutionConfig
    {
        /// <summary>
        /// Gets or sets the Range of the Busbar trunking system
        /// TRUNKING BUSBAR,DISTRIBUTION BUSBAR
        /// </summary>
        public string Range { get; set; }

        /// <summary>
        /// Gets or sets the Designation of the Busbar trunking system
        /// </summary>
        public string Designation { get; set; }

        /// <summary>
        /// Gets or sets the Regulation Area
        /// IEC 
        /// UL489 and CSA
        /// Regional support. To check whether the framework code is different for different market
        /// </summary>
        public string RegulationArea { get; set; }

        /// <summary>
        /// Gets or sets the Language of the Busbar trunking system
        /// Language is based on the EAP
        /// </summary>
        public string Language { get; set; }

    }
}
