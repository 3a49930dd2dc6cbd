using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Common.Project
{
    /// <summary>
    /// Class providing interface for querying/changing of dataset document state for any given revit document. 
    /// The states are well defined and handling of queries regarding dataset is defined through these states.
    /// State can be changed by given commands, which perform actions consequently.
    /// In short this class maintains the dataset's state and controls changing of it.
    /// </summary>
    public class DatasetDocumentReference
    {
        private Document document;
        /// <summary>
        /// Same as document unless a linked dataset document is found. It becomes null when the
        /// reference is not found.
        /// </summary>
        private Document datasetDocument;

        /// <summary>
        /// Function creates the object dataset document state object.
        /// </summary>
        /// <param name="doc">Project revit document in memory.</param>
        public DatasetDocumentReference( Document doc )
        {
            document = doc;
            Init();
        }

        /// <summary>
        /// Gets document is use by this object.
        /// </summary>
        public Document ProjectDocument
        {
            get
            {
                return document;
            }
        }

        /// <summary>
        /// Gets document where dataset is currently stored (host document or linked dataset document).
        /// </summary>
        public Document DatasetDocument
        {
            get
            {
                return datasetDocument;
            }
        }

        /// <summary>
        /// Gets the internal storage state.
        /// </summary>
        public DatasetReferenceState State
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets whether dataset state references a file dataset or dataset that will be a file dataset.
        /// </summary>
        public Boolean IsFileBased
        {
            get
            {
                return State == DatasetReferenceState.File || 
                       State == DatasetReferenceState.FileNotExists;
            }
        }

        /// <summary>
        /// Gets whether dataset state is empty, which implies no reference is set and no storage exists for that project.
        /// </summary>
        public Boolean IsEmpty
        {
            get
            {
                return State == DatasetReferenceState.Empty;
            }
        }

        /// <summary>
        /// Gets as to whether dataset state is connected to dataset storage (directly or by reference).
        /// </summary>
        public Boolean IsConnected
        {
            get
            {
                return State == DatasetReferenceState.ES || 
                       State == DatasetReferenceState.ESLinked || 
                       State == DatasetReferenceState.File;
            }
        }

        /// <summary>
        /// Gets whether the dataset has no direct storage, thus is read only.
        /// </summary>
        public Boolean IsReadOnly
        {
            get
            {
                return State == DatasetReferenceState.ESLinked;
            }
        }

        /// <summary>
        /// Gets reference to the dataset, i.e., where the data is, in-place/host or linked.
        /// This has no information regarding file dataset.
        /// </summary>
        public DatasetReference Reference
        {
            get;
            private set;
        }

        /// <summary>
        ///  Gets dataset document storage if there is one, otherwise null- state is not Empty, File nor Disconnected.
        /// </summary>
        public DocumentDatasetStorage DocumentStorage
        {
            get;
            private set;
        }

        /// <summary>
        /// Function writes dataset reference string to the project information.
        /// </summary>
        public static Boolean WriteDatasetRefString( Document doc, String refStr )
        {
            // Returns whatever setValue reports, so false means the project information was not
            // changed.
            RevitCommonUtils.CElementParameters projParams = new RevitCommonUtils.CElementParameters( doc.ProjectInformation );
            return projParams.setValue( RevitCommonUtils.CSharedParamId.Dataset_ReferenceString, refStr );
        }

        /// <summary>
        /// Function reads dataset reference string up including file dataset one.
        /// </summary>
        public static void ReadDatasetRefString( Document doc, out String refStr )
        {
            // Starts empty so that a missing parameter gives an empty, trimmed string and never
            // null.
            refStr = String.Empty;
            RevitCommonUtils.CElementParameters.tryGetValue( doc.ProjectInformation, RevitCommonUtils.CSharedParamId.Dataset_ReferenceString, ref refStr );
            refStr = String.IsNullOrEmpty(refStr) ? String.Empty : refStr.Trim();
        }

        /// <summary>
        /// Function returns linked document corresponding to the given dataset reference. 
        /// Based on the assumption datasets have unique GIUD/document ids having different project count will go unnoticed.
        /// </summary>
        public static Document GetLinkedDocumentByRef( Document hostDoc, DatasetReference dsref )
        {
            var links = ElementIterGeneric.Instances<RevitLinkInstance>( hostDoc, BuiltInCategory.OST_RvtLinks );
            if ( links == null )
                return null;

            // Links whose document is not loaded give null and are skipped. The first loaded link
            // whose own reference equals dsref wins.
            return links.Select( link => link.GetLinkDocument() ).FirstOrDefault( ldoc => ldoc != null ? DatasetReference.GetDatasetReference( ldoc, true ).Equals( dsref ) : false );
        }

        /// <summary>
        /// Function initializes state according the document's reference string and storage existence.
        /// </summary>
        public void Init()
        {
            // Resets reference, state and dataset document first, so a repeated Init does not keep
            // a previous link. The order of the checks below matters: the disconnected keyword,
            // then a file path, then a storage reference.
            Reference = DatasetReference.UnSet;
            State = DatasetReferenceState.Empty;
            datasetDocument = document;

            // check if disconnected
            String dsRefStr = String.Empty;
            ReadDatasetRefString( document, out dsRefStr );

            // Case-insensitive literal match, so "Disconnected" also stops here.
            Boolean isDisconnected = String.Equals( dsRefStr, "disconnected", StringComparison.OrdinalIgnoreCase );
            if ( isDisconnected )
            {
                State = DatasetReferenceState.Disconnected;
                return;
            }

            // check if file based dataset
            Boolean isFile = dsRefStr.EndsWith( ".mrv", StringComparison.OrdinalIgnoreCase );
            if ( isFile )
            {
                // File is set first, and FileNotExists then overrides it. The path is expanded, so
                // "%USERPROFILE%\a.mrv" is checked under the user's profile folder, while the
                // stored string keeps the variable.
                State = DatasetReferenceState.File;
                String expPath = Environment.ExpandEnvironmentVariables( dsRefStr );
                Reference = new DatasetReference( true, expPath );
                if ( !File.Exists( expPath ) )
                {
                    State = DatasetReferenceState.FileNotExists;
                }

                return;
            }

            // check if storage
            Reference = String.IsNullOrEmpty( dsRefStr ) ? DatasetReference.GetDatasetReference( ProjectDocument, false ) : new DatasetReference( false, dsRefStr );

            // non-empty reference, either in-place or a linked storage reference, i.e., a reference to a dataset in different document
            if ( !String.IsNullOrEmpty( Reference.Identifier ) )
            {
                // An empty stored string falls back to the document's own reference. Any non-empty
                // identifier is then searched only among loaded links, never in this document.
                datasetDocument = GetLinkedDocumentByRef( document, Reference );
                if ( datasetDocument != null )
                {
                    DocumentStorage = new DocumentDatasetStorage( datasetDocument );
                    if ( DocumentStorage.GroupsInitialized )
                    {
                        // A linked document with no storage groups leaves the state Empty while
                        // DocumentStorage is set.
                        State = DatasetReferenceState.ESLinked;
                    }
                }
                else
                {
                    // datasetDocument is null at this point, so DatasetDocument returns null in
                    // this state.
                    State = DatasetReferenceState.ReferenceNotFound;
                }

                return;
            }

            // initialize as a plain document storage, i.e., an in-place dataset
            DocumentStorage = new DocumentDatasetStorage( document );
            // With no storage elements the state stays Empty, but DocumentStorage is still set.
            if ( DocumentStorage.GroupsInitialized )
            {
                State = DatasetReferenceState.ES;
            }
        }
    }
}
