/*
 * Lets the user pick a dataset, either as an external file typed or browsed into a path box, or as
 * one of the open documents. The constructor seeds the path box, turns external-file mode on and
 * then loads the document list. Validation checks the disk only in external-file mode. The
 * document list comes from a messenger request and is wrapped in a ListCollectionView whose
 * current item starts on the first selected document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevDatasetSelectVM : CRevDatasetManagementContentVM
    {
        public CRevDatasetSelectVM(string btnText, string exPath) : base(DatasetOperationType.Select)
        {
            // A null exPath becomes an empty string, so TextField starts non-null.
            DatasetPath = new CRevBrowseEditAndButtonVM(btnText) { TextField = exPath ?? string.Empty };
            // External-file mode starts on, so a fresh instance validates only when the seeded
            // path names an existing file.
            ExternalFile = true;
            InitDocuments();
        }

        public CRevBrowseEditAndButtonVM DatasetPath
        {
            get { return PropertyValue(() => DatasetPath); }
            private set { SetPropertyValue(()=> DatasetPath, value); }
        }

        public System.Windows.Data.ListCollectionView Documents { get; set; } 

        public bool ExternalFile
        {
            get { return PropertyValue(() => ExternalFile); }
            set { SetPropertyValue(() => ExternalFile, value); }
        }

        public override bool ValidateContent()
        {
            if (ExternalFile)
            {
                // The null guard keeps File.Exists from getting null; an empty path returns false,
                // so an empty box fails validation.
                string filePath = DatasetPath.TextField ?? string.Empty;
                return File.Exists(filePath);
            }
            // When not in external-file mode, no check is made and the content always passes.
            return true;
        }

        private void InitDocuments()
        {
            IEnumerable<SimpleItemVM> openDocuments;
            Messenger.Default.TryRequest(DatasetVmRequest.DocumentList, out openDocuments);
            // The request result is materialized once, so the Any test and the view both use the
            // same snapshot.
            List<SimpleItemVM> openDocs = openDocuments.ToList();
            // With an empty list, Documents is never assigned and stays null.
            if (openDocs.Any())
            {
                Documents = new System.Windows.Data.ListCollectionView(openDocs);
                // If several documents are marked selected, the first of them becomes current.
                SimpleItemVM file = openDocs.FirstOrDefault(dsi => dsi.IsSelected);
                if (file != null)
                {
                    Documents.MoveCurrentTo(file);
                }
                else
                {
                    Documents.MoveCurrentToFirst();
                }
            }
        }
    }
}
