namespace Welvidor.BelviLix
{
    using Autodesk.Revit.DB;
    using Welvidor.BelviLix.Features.Common;
    using Welvidor.RevitAPI.Element;
    using Welvidor.RevitAPI.Element.Providers;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Element provider returning the elements of the active parameter configuration
    /// </summary>
    public class CRevObjectIdElementProvider : FilteredElementProvider
    {
        string m_activeConfId;
        private Dictionary<string, List<Element>> m_objectIdDictionary;
        private CRevParameterConfigs m_objectIdconfigs;

        /// <summary>
        /// Constructor for the object id element provider
        /// </summary>
        /// <param name="objectIdDictionary">Elements by configuration id</param>
        /// <param name="confs">Parameter configurations</param>
        public CRevObjectIdElementProvider(Dictionary<string, List<Element>> objectIdDictionary, CRevParameterConfigs confs)
        {
            m_objectIdDictionary = objectIdDictionary;
            m_objectIdconfigs = confs;
        }

        /// <summary>
        /// Filtered elements of the active configuration
        /// </summary>
        public override IEnumerable<Element> Elements
        {
            get
            {
                // The filter comes from the active configuration at the moment of each read, so
                // changing activeConfId changes the next result.
                string activeConfigId = this.activeConfId;
                List<Element> elements = null;
                CRevParameterConfig currentConfig = null;
                elements = new List<Element>();
                // With an empty id, TryGetValue is skipped and the empty list created above is
                // used. A failed lookup sets elements to null, and that null is then passed to
                // FilterElements.
                if (!string.IsNullOrEmpty(activeConfigId) && m_objectIdDictionary.TryGetValue(activeConfigId, out elements))
                {
                    currentConfig = m_objectIdconfigs.configById(activeConfigId);
                    // When the configuration id is not known, the element filter from an earlier
                    // read stays in place.
                    if (currentConfig != null)
                    {
                        // The filter is stored on the provider, so it remains in effect for later
                        // reads as well.
                        this.ElementFilter = MergeParameters.ConfigTargetFilter(currentConfig, true, true);
                    }
                }
                GC.KeepAlive(this);
                return FilterElements(elements);
            }
        }

        /// <summary>
        /// Id of the active configuration
        /// </summary>
        public string activeConfId
        {
            // Null or empty means no configuration is active, and Elements then filters an empty
            // list.
            get { return this.m_activeConfId; }
            set { this.m_activeConfId = value; }
        }
    }
}
