/*
 * Finds and creates the DataStorage elements that hold dataset data in one Revit document, keyed
 * by DataGroup. On construction and after each creation it rescans the document for every
 * DataGroup value and caches each match as a group/element-reference pair; GroupsInitialized and
 * AmbiguousGroups come from that scan. Lookups by group wrap a cached element in a
 * DatasetStorageElement, while CreateStorageElement queries the document directly before reusing,
 * deleting or creating elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Common.Project
{
    /// <summary>
    /// This class provides abstraction for DataStorage Element access. DataStorage object is singleton instance in a file, could not rely on Entity alone.
    /// </summary>
    public class DocumentDatasetStorage
    {
        private Document doc;
        /// <summary>
        /// Holds one entry per matching element, so a group appears more than once when the
        /// document holds duplicates.
        /// </summary>
        private List<Tuple<DataGroup, ElementReference>> storageElements;

        public DocumentDatasetStorage( Document doc )
        {
            this.doc = doc;
            SeekAll();
            // Set only here, from the constructor's scan: true when at least one dataset element
            // of any group was found.
            GroupsInitialized = storageElements.Any();
        }

        public IList<ElementReference> DatasetStorageElements
        {
            get
            {
                return storageElements.Select( se => se.Item2 ).ToList();
            }
        }

        public Boolean AmbiguousGroups
        {
            get;
            private set;
        }

        public Boolean GroupsInitialized
        {
            get;
            private set;
        }

        public Boolean CheckWorkSharing()
        {
            // True when the current user may edit every cached element under worksharing; with no
            // elements the result is true.
            return !DatasetStorageElements.Any( eref => !doc.PermissionToEditElement( eref.ElementId ) );
        }

        /// <summary>
        /// Function returns dataset element corresponding to specific data group.
        /// </summary>
        public DatasetStorageElement DataStorageElement( DataGroup dataGroup )
        {
            // With duplicates, the first element found for the group is used; null when none was
            // cached.
            Tuple<DataGroup, ElementReference> elems = storageElements.FirstOrDefault( se => se.Item1 == dataGroup );
            if ( elems == null )
            {
                return null;
            }

            return new DatasetStorageElement( doc.GetElement( elems.Item2.ElementId ) );
        }

        /// <summary>
        /// Function handles DataStorage element creation, or finds dataset data from document if not deleted.
        /// </summary>
        /// <param name="forceNew">Forces creation of new DataStorage element.</param>
        public DatasetStorageElement CreateStorageElement( DataGroup group, Boolean forceNew )
        {
            // find dataset element
            List<DataStorage> storages = SeekStorageElementsOf( group );

            DataStorage ds = null;
            if ( forceNew )
            {
                // Every existing element of the group is deleted, and the first one that can't be
                // edited aborts with an exception after any earlier deletions; these document
                // changes need an open Revit transaction.
                storages.ForEach( selem =>
                    {
                        if ( !doc.PermissionToEditElement( selem.Id ) )
                            throw new InvalidOperationException( "Existing data element reserved in WS." );

                        doc.Delete( selem.Id );
                    } );
            }
            else
            {
                ds = storages.FirstOrDefault();
            }

            // After forceNew, ds is still null, so this branch creates a fresh element.
            if ( ds == null || !ds.IsValidObject )
            {
                // create dataset storage element
                ds = DataStorage.Create( doc );
                if ( ds == null )
                    throw new InvalidOperationException( "Data storage creation failed." );
                ds.Name = DatasetStorageElement.DatasetStorageName;
                // The group is written and saved before the rescan, so SeekAll can match the new
                // element by its group.
                DatasetStorageElement ent = new DatasetStorageElement( ds ) { DataGroup = group };
                ent.Save();
                SeekAll();

                return ent;
            }

            DatasetStorageElement retent = new DatasetStorageElement( ds );
            return retent;
        }

        private static String DataGroupName( DataGroup group )
        {
            // Format G gives the enum member's name, so groups are compared as name text.
            return group.ToString( "G" );
        }

        private void SeekAll()
        {
            AmbiguousGroups = false;

            List<DataGroup> dataGroups = Enum.GetValues( typeof( DataGroup ) ).OfType<DataGroup>().ToList();
            storageElements = new List<Tuple<DataGroup, ElementReference>>( dataGroups.Count );

            dataGroups.ForEach( gt =>
                {
                    List<DataStorage> storages = SeekStorageElementsOf( gt );

                    // Becomes true once any group has more than one element; it is reset at the
                    // start of each scan.
                    AmbiguousGroups |= storages.Count > 1;

                    storageElements.AddRange( storages.Select( se => new Tuple<DataGroup, ElementReference>( gt, new ElementReference( se.Document, se.Id ) ) ) );
                } );
        }

        private List<DataStorage> SeekStorageElementsOf( DataGroup group )
        {
            FilteredElementCollector col = new FilteredElementCollector( doc ).OfClass( typeof( DataStorage ) );
            col.WherePasses( new ExtensibleStorageFilter( DatasetStorageElement.SchemaGuid ) );

            // An element must carry the schema, the fixed dataset name and the same group; an
            // element whose group can't be read counts as UnInitialized.
            var retElems = from DataStorage e in col
                        where DatasetStorageElement.DatasetStorageName == e.Name
                        where String.Equals( DataGroupName( DatasetStorageElement.GetGroup( e ) ), DataGroupName( @group ), StringComparison.InvariantCulture )
                        select e;
            
            List<DataStorage> list = retElems.ToList();

            return list;
        }
    }
}
