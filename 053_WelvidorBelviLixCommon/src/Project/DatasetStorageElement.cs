/*
 * Wraps one Revit DataStorage element whose extensible-storage entity uses a fixed schema with two
 * fields, an int DataGroup and a byte array Data. The schema is looked up by its GUID and built on
 * first use, then passed to the ElementStorage base. DataGroup and Data are read through the
 * base's typed getters and written back into the entity, and SaveData sets the bytes before
 * saving. The static GetGroup reads the group straight from any DataStorage element, which
 * DocumentDatasetStorage uses when filtering elements by group.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.ExtStorage;

namespace Welvidor.BelviLix.Common.Project
{
    public class DatasetStorageElement : ElementStorage, IElementBased
    {
        /// <summary>
        /// Fixed GUID that identifies the schema; it is used both for Schema.Lookup and by the
        /// ExtensibleStorageFilter that finds dataset elements.
        /// </summary>
        public static Guid SchemaGuid
        {
            get
            {
                return new Guid( "ED6A2278-1A81-4F5B-83AF-499D49BE0001" );
            }
        }

        /// <summary>
        /// Name given to created DataStorage elements; searches match on this exact name as well as
        /// on the schema.
        /// </summary>
        public static String DatasetStorageName
        {
            get
            {
                return "MC Dataset";
            }
        }

        public DatasetStorageElement( Autodesk.Revit.DB.Element e )
            : base( e, GetSchema() )
        { 
            LoadElementData();
        }

        public Autodesk.Revit.DB.Element ApiElement
        {
            get
            {
                return Elem;
            }
        }

        public DataGroup DataGroup
        {
            get
            {
                // Returns UnInitialized when the field can't be read; otherwise the stored int is
                // cast back to the enum.
                int groupell = 0;
                if ( TryGetValueInt( "DataGroup", ref groupell ) )
                {
                    return ( DataGroup ) groupell;
                }
                return DataGroup.UnInitialized;
            }

            set
            {
                SetValue( "DataGroup", ( int ) value );
            }
        }

        public IList<Byte> Data
        {
            get
            {
                IList<Byte> bytes = null;
                if ( TryGetValueByteArray( "Data", ref bytes ) )
                    return bytes;
                return null;
            }

            private set
            {
                StorageEntity.SetFieldValue<IList<Byte>>( "Data", value );
            }
        }

        /// <summary>
        /// Function returns storage group extracted from passed DataStorage element.
        /// </summary>
        public static DataGroup GetGroup( DataStorage ds )
        {
            Entity entity = ds.GetEntity( GetSchema() );

            // Reading the field from an element without a valid entity of this schema throws, and
            // the catch maps that to UnInitialized.
            try
            {
                int groupell = entity.Get<int>( "DataGroup" );
            
                return ( DataGroup ) groupell;
            }
            catch ( Exception )
            { 
                return DataGroup.UnInitialized;
            }
        }

        /// <summary>
        /// Function stores the given byte array as dataset data and saves the element storage.
        /// </summary>
        /// <param name="bytes">byte array</param>
        public void SaveData( IList<Byte> bytes )
        {
            // The value is set on the entity first, and Save then writes that entity to the
            // element.
            Data = bytes;
            Save();
        }

        /// <summary>
        /// Function creates, (initializes if first call), retrieves schema for this element storage type.
        /// </summary>
        private static Schema GetSchema()
        {
            Guid schemaGuid = SchemaGuid;
            // A built schema stays registered in the session, so Lookup finds it on later calls
            // and the builder runs only the first time.
            Schema schema = Schema.Lookup( schemaGuid );
            if ( schema == null )
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder( schemaGuid );
                String name = "BelviLix_Dataset";
                String vendor = "MAGI";
                String documentation = "Schema for BelviLix dataset data";
                schemaBuilder.SetSchemaName( name );
                schemaBuilder.SetVendorId( vendor );
                schemaBuilder.SetReadAccessLevel( AccessLevel.Public );
                schemaBuilder.SetWriteAccessLevel( AccessLevel.Public );
                schemaBuilder.SetDocumentation( documentation );

                // Create a simple field.
                FieldBuilder fieldBuilder = null;

                fieldBuilder = schemaBuilder.AddSimpleField( "DataGroup", typeof( int ) );
                fieldBuilder.SetDocumentation( "Data group." );

                fieldBuilder = schemaBuilder.AddArrayField( "Data", typeof( Byte ) );
                fieldBuilder.SetDocumentation( "Dataset data in byte array." );
                // If Finish throws, the method returns null instead of a schema.
                try
                {
                    schema = schemaBuilder.Finish();
                }
                catch ( Exception )
                {
                    schema = null;
                }
            }

            return schema;
        }
    }
}
