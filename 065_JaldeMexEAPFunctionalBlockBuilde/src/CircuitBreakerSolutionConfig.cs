namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System;

    /// <summary>
    /// Class to represent CircuitBreakerSolutionConfig
    /// </summary>
    [Serializable]
    public class CircuitBreakerSolutionConfig
    {
        /// <summary>
        /// Gets or sets Standard.
        /// </summary>
        public string Standard { get; set; }

        /// <summary>
        /// Gets or sets Range.
        /// </summary>
        public string Range { get; set; }

        /// <summary>
        /// Gets or sets BreakingDesignation.
        /// </summary>
        public string BreakingDesignation { get; set; }

        /// <summary>
        /// Gets or sets Rating.
        /// </summary>
        public double Rating { get; set; }

        /// <summary>
        /// Gets or sets InterruptedPolesCount
        /// </summary>
        public int interruptedPolesCount { get; set; }

        /// <summary>
        /// Gets or sets DetectedPolesCount.
        /// </summary>
        public int detectedPolesCount { get; set; }

        /// <summary>
        /// Gets or sets NeutralPhaseRatioEnum.
        /// </summary>
        public int neutralPhaseRatioEnum { get; set; }

        /// <summary>
        /// Gets or sets ProtectDesignation.
        /// </summary>
        public string protectDesignation { get; set; }

        /// <summary>
        /// Gets or sets a ProtectDesignation.
        /// </summary>
        public double protectRating { get; set; }

        /// <summary>
        /// Gets the Regulation Area
        /// IEC
        /// UL489 and CSA
        /// Regional support. To check whether the framework code is different for different market
        /// </summary>
        public string RegulationArea { get; set; }

        /// <summary>
        /// Gets the Language of the circuit breaker
        /// Language is based on the EAP
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets circuit breaker values enum.
        /// </summary>
        public string GetCircuitBreakerValuesEnum { get; set; }

        /// <summary>
        /// Gets or sets input voltage.
        /// </summary>
        public int InputVoltage { get; set; }
    }

}
