/*
 * Stores and reads a pair of strings, a link id and an object id, on a Revit element through
 * extensible storage. Both public methods go through GetClearanceDrawSchema. It looks up the
 * schema by its fixed GUID and, if the schema is absent, builds and registers it with public read
 * and write access. The schema is then cached in a static field for later calls.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace ZenvaTo
{
    public class ClearanceDrawSchema
    {
        public static string ClearanceSchema = "1E1C2A02-D576-4E4F-9586-A33DB5457619";

        public static string FieldLinkID = "HostLinkId";
        public static string FieldObjectID = "HostObjectId";

        static Schema m_ClearanceSchema = null;

        /// <summary>
        /// Replaces any entity of this schema already on the element; SetEntity changes the
        /// document, so the caller needs an open transaction.
        /// </summary>
        public static bool RestoreSchema(Element ele, string linkId, string ObjectId)
        {
            if (ele != null)
            {
                Entity entity = new Entity(GetClearanceDrawSchema());
                if (entity != null)
                {
                    entity.Set<string>(FieldLinkID, linkId);
                    entity.Set<string>(FieldObjectID, ObjectId);
                    ele.SetEntity(entity);
                    return true;
                }
            }
            return false;
        }

        public static bool ReadSchema(Element ele, ref string linkId, ref string ObjectId)
        {
            if (ele != null)
            {
                Schema schema = GetClearanceDrawSchema();
                if (schema != null)
                {
                    Entity entity = ele.GetEntity(schema);
                    // GetEntity returns an invalid entity when the element carries no data for
                    // this schema, which is why IsValid is checked.
                    if (entity != null && entity.IsValid())
                    {
                        (linkId) = (entity.Get<string>(FieldLinkID));
                        string objectId = entity.Get<string>(FieldObjectID);
                        (ObjectId) = (objectId);
                        // linkId and ObjectId are assigned even when the method returns false;
                        // success needs only a non-empty object id, so an empty link id still
                        // counts.
                        if (!string.IsNullOrEmpty(objectId))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        static Schema GetClearanceDrawSchema()
        {
            if (m_ClearanceSchema == null)
            {
                Guid schemaGuid = new Guid(ClearanceSchema);
                (m_ClearanceSchema) = (Schema.Lookup(schemaGuid));

                if ((m_ClearanceSchema) == null)
                {
                    SchemaBuilder schemaBuilder = new SchemaBuilder(schemaGuid);
                    (schemaBuilder).SetReadAccessLevel((AccessLevel.Public));
                    (schemaBuilder).SetWriteAccessLevel((AccessLevel.Public));
                    (schemaBuilder).SetVendorId(("MAGI"));
                    (schemaBuilder).SetSchemaName(("BelviLix_ClearanceDraw"));
                    (schemaBuilder).AddSimpleField(FieldLinkID, typeof(string));
                    (schemaBuilder).AddSimpleField(FieldObjectID, typeof(string));


                    // If Finish fails, the cache stays null, so the next call repeats the lookup
                    // and build.
                    try
                    {
                        (m_ClearanceSchema) = (schemaBuilder.Finish());
                    }
                    catch (Exception)
                    {
                        (m_ClearanceSchema) = (null);
                    }
                }
            }

            return m_ClearanceSchema;
        }
    }
}
