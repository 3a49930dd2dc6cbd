// BelviLix element and calculation layer (Welvidor.BelviLix): the document's dataset, with its market area, sewer standard
// and images.
namespace Welvidor.BelviLix
{
    public partial class CRevDocument
    {
        private CRevDataset m_dataset;

        private bool m_datasetRead;

        /// <summary>The document's dataset, read on first use; null while the document has none.</summary>
        public CRevDataset dataset
        {
            get
            {
                if (!m_datasetRead)
                {
                    m_dataset = CRevDataset.read(document);
                    m_datasetRead = true;
                }
                return m_dataset;
            }
            set
            {
                m_dataset = value;
                m_datasetRead = true;
            }
        }

        /// <summary>The market area of the document's dataset; empty while no dataset sets one.</summary>
        public string marketArea => dataset?.marketArea ?? string.Empty;

        /// <summary>The sewer standard of the document's dataset; 0 while no dataset sets one.</summary>
        public int sewerStandard { get; set; }

        public CRevDatasetImageManager datasetImageManager { get; } = new CRevDatasetImageManager();
    }
}
