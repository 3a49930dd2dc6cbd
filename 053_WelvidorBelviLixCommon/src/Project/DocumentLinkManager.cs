/*
 * Keeps a document's project-link settings: an XML-serialized LinkedDocumentSettings with the
 * document's own project id and a list of target projects and their paths. The XML is stored as
 * one value, under a fixed key, in ElementSettings on a DataStorage element found by the
 * caller-supplied name and the ElementSettings schema. Reads parse the XML afresh each time, and
 * each change loads the settings, edits them, reserializes the whole object and saves it back.
 * Only CreateLink creates the DataStorage element; the other writers do nothing when it is
 * missing.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitCommonUtils.Trace;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Common.Project
{
    public class DocumentLinkManager
    {
        private String dataStorageName;
        private String extensibleStorageName;

        public DocumentLinkManager( Document doc, String projectLinkDataStorageName )
        {
            SourceDocument = doc;
            dataStorageName = projectLinkDataStorageName;
            // Fixed key under which the XML string is stored inside the ElementSettings.
            extensibleStorageName = "MC Project Link Data";
        }

        public Document SourceDocument { get; private set; }

        public String ProjectId()
        {
            LinkedDocumentSettings documentSettings = DocumentSettings();
            // Null when no link data has been stored yet.
            return documentSettings != null ? documentSettings.OwnProjectId : null;
        }

        /// <summary>
        /// Returns false and changes nothing when no settings exist; otherwise it replaces the own
        /// id and drops every target link.
        /// </summary>
        public Boolean ClearTargetProjectsAndUpdateProjectId( String newProjectId )
        {
            LinkedDocumentSettings documentSettings = DocumentSettings();
            if ( documentSettings != null )
            {
                documentSettings.OwnProjectId = newProjectId;
                documentSettings.TargetProjects.Clear();
                SaveLinkData( documentSettings );

                return true;
            }

            return false;
        }

        public LinkedDocumentSettings DocumentSettings()
        {
            ElementSettings projectSettings = GetProjectDataElementSettings();

            if ( projectSettings == null )
            {
                return null;
            }

            String linkDataString = projectSettings.GetValue( extensibleStorageName );

            // An empty or missing value yields null rather than an empty settings object.
            if ( !String.IsNullOrEmpty( linkDataString ) )
            {
                var linkedDocumentSettings = SerializeXmlBase.FromXmlString<LinkedDocumentSettings>( linkDataString );

                return linkedDocumentSettings;
            }

            return null;
        }

        public void CreateLink( String sourceProjectId, String targetProjectId, String targetPath )
        {
            Schema projectDataSchema = CSchemaFactory.GetSchema( CSchemaFactory.SchemaId_ElementSettings );
            DataStorage projectData = ElementIter.DataStorageByName( SourceDocument, projectDataSchema.GUID, dataStorageName );
            if ( projectData == null )
            {
                // The first link made in a document creates the named storage element, so later
                // reads can find it.
                projectData = DataStorageNames.Create( SourceDocument, dataStorageName );
            }

            ElementSettings projectSettings = new ElementSettings( projectData, projectDataSchema );
            String linkDataString = projectSettings.GetValue( extensibleStorageName );

            LinkedDocumentSettings linkedDocumentSettings = SerializeXmlBase.FromXmlString<LinkedDocumentSettings>( linkDataString );
            // sourceProjectId is used only when no settings could be parsed; existing settings
            // keep their own project id.
            if ( linkedDocumentSettings == null )
            {
                linkedDocumentSettings = new LinkedDocumentSettings();
                linkedDocumentSettings.OwnProjectId = sourceProjectId;
            }

            // Linking the same target project id again only updates its path, so this method adds
            // no duplicate entries.
            LinkedDocument linkedDocument = linkedDocumentSettings.FindLinkedDocument( targetProjectId );
            if ( linkedDocument != null )
            {
                linkedDocument.Path = targetPath;
            }
            else
            {
                linkedDocument = new LinkedDocument( targetProjectId, targetPath );
                linkedDocumentSettings.TargetProjects.Add( linkedDocument );
            }

            String dataString = String.Empty;
            linkedDocumentSettings.SaveToString( out dataString );

            // The full serialized XML is written to the trace before it is stored.
            MTrace.WriteLine( MTrace.Note, "Document link creation data:" );
            MTrace.WriteLine( MTrace.Note, dataString );

            projectSettings.SetValue( extensibleStorageName, dataString );
            projectSettings.SaveSettings();
        }

        /// <summary>
        /// Does nothing when no settings exist or the old id isn't listed; otherwise that entry
        /// keeps its place and gets the new id and path.
        /// </summary>
        public void UpdateTargetProjectId( String oldProjectId, String newProjectId, String newPath )
        {
            LinkedDocumentSettings updateSettings = DocumentSettings();
            if ( updateSettings != null )
            {
                LinkedDocument linkedUpdateDocument = updateSettings.FindLinkedDocument( oldProjectId );
                if ( linkedUpdateDocument != null )
                {
                    linkedUpdateDocument.Path = newPath;
                    linkedUpdateDocument.ProjectId = newProjectId;
                    SaveLinkData( updateSettings );
                }
            }
        }

        private void SaveLinkData( LinkedDocumentSettings linkedDocumentSettings )
        {
            String dataString = String.Empty;
            linkedDocumentSettings.SaveToString( out dataString );

            ElementSettings projectSettings = GetProjectDataElementSettings();
            // If the storage element is missing, the serialized data is dropped without notice.
            if ( projectSettings != null )
            {
                projectSettings.SetValue( extensibleStorageName, dataString );
                projectSettings.SaveSettings();
            }
        }

        private ElementSettings GetProjectDataElementSettings()
        {
            Schema projectDataSchema = CSchemaFactory.GetSchema( CSchemaFactory.SchemaId_ElementSettings );
            // Returns null when the named DataStorage element doesn't exist, which callers treat
            // as no link data.
            DataStorage projectData = ElementIter.DataStorageByName( SourceDocument, projectDataSchema.GUID, dataStorageName );

            if ( projectData == null )
            {
                return null;
            }

            return new ElementSettings( projectData, projectDataSchema );
        }
    }
}
