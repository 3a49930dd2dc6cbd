/*
 * Holds the connection state of a dataset, its source text and, for internal datasets, a view over
 * its data elements. Both public constructors chain to a private one that sets the connected flag
 * and the internal flag. The constructor without elements marks the dataset as external and leaves
 * DataElements null. The constructor with elements marks it internal and always builds
 * DataElements.
 */
using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevDatasetStatusVM : CRevDatasetManagementContentVM
    {
        public CRevDatasetStatusVM(bool connected, string src) : this(connected, false)
        {
            // A null source becomes an empty string.
            Source = src ?? string.Empty;
            
        }

        public CRevDatasetStatusVM(bool connected, string src, IEnumerable<SimpleItemVM> dataElements) : this(connected, true)
        {
            Source = src ?? string.Empty;
            // The elements are copied into a list, so later changes to the caller's enumerable do
            // not reach the view.
            List<SimpleItemVM> deItems = dataElements != null ? dataElements.ToList() : null;
            // Null elements become an empty list, so DataElements is never null after this
            // constructor.
            if (deItems == null)
            {
                deItems = new List<SimpleItemVM>();
            }
            DataElements = new System.Windows.Data.ListCollectionView(deItems);
        }

        /// <summary>
        /// Being private, this constructor keeps InternalDataset tied to which public constructor
        /// ran: it is true only when an element list was passed.
        /// </summary>
        private CRevDatasetStatusVM(bool connected, bool isInternal) : base(DatasetOperationType.Status)
        {
            DatasetConnected = connected;
            InternalDataset = isInternal;
        }

        public bool DatasetConnected
        {
            get { return PropertyValue(() => DatasetConnected); }
            private set { SetPropertyValue(() => DatasetConnected, value); }
        }

        public bool InternalDataset
        {
            get { return PropertyValue(() => InternalDataset); }
            private set { SetPropertyValue(() => InternalDataset, value); }
        }

        /// <summary>
        /// No constructor assigns this flag; it is the only one here with a public setter.
        /// </summary>
        public bool InternalElementConflict
        {
            get { return PropertyValue(() => InternalElementConflict); }
            set { SetPropertyValue(() => InternalElementConflict, value);}
        }

        public string Source
        {
            get { return PropertyValue(() => Source); }
            private set { SetPropertyValue(() => Source, value); }
        }

        public System.Windows.Data.ListCollectionView DataElements { get; private set; }
    }
}
