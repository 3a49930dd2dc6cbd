using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Project;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitCommonUtils.Trace;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    using Element = Autodesk.Revit.DB.Element;

    /// <summary>
    /// Each connection node stores in extensible storage the project id and unique id of its paired
    /// node, which may be in another open model. These helpers read, check and remove those
    /// pairings.
    /// </summary>
    public class ConnectionNodeLinkUtils
    {
        /// <summary>
        /// Gets the connection node link linked document path if it is stored to SchemaId_ElementSettings schema's ConnectionNodeLinkElementStorageName field.
        /// </summary>
        public static string ConnectionNodeLinkElementStorageName
        {
            // Existing models store link data under this field name, so changing it hides every
            // link already saved.
            get { return "MC Connection Node Element Link"; }
        }

        /// <summary>
        /// Gets the project CNL data kept storage name.
        /// </summary>
        public static string ConnectionNodeLinkProjectDataStorageName
        {
            get { return Data.DataStorageNames.ConnectionNodeLinkProjectData; }
        }

        /// <summary>
        /// Get Document by document's projectId.
        /// </summary>
        /// <param name="uiApp">Revit UIApplication.</param>
        /// <param name="projectId"> Project ID.</param>
        /// <returns>Returns Document if found, if not found return null. </returns>
        public static Document GetDocument(UIApplication uiApp, string projectId)
        {
            // An empty project id falls back to the active document. An element with no link data
            // therefore gets its pair looked up in the active document.
            if (string.IsNullOrEmpty(projectId))
            {
                return uiApp.ActiveUIDocument.Document;
            }

            DocumentSet docSet = uiApp.Application.Documents;
            foreach (Document doc in docSet)
            {
                // Only open project documents are searched, and the first with an ordinal,
                // case-sensitive project id match wins.
                if (doc.IsFamilyDocument || doc.IsLinked)
                {
                    continue;
                }

                var docLinkManager = new DocumentLinkManager(doc, ConnectionNodeLinkProjectDataStorageName);
                string thisDocProjectId = docLinkManager.ProjectId();
                if (string.IsNullOrEmpty(thisDocProjectId) || !thisDocProjectId.Equals(projectId, StringComparison.Ordinal))
                {
                    continue;
                }

                return doc;
            }

            return null;
        }

        /// <summary>
        /// Get the linked connection node element from the provided connection node element.
        /// </summary>
        /// <param name="elem">Connection Node element having ConnectionNodeLinkElementStorageName schema data.</param>
        /// <returns>the linked Connection Node element if exist else null</returns>
        public static Element GetLinkedElement(Element elem)
        {
            ObjectId objId = GetLinkIdFromElement(elem);
            // A UIApplication built from the element's application searches all open documents,
            // not only the element's own.
            var componentUiApp = new UIApplication(elem.Document.Application);
            Document doc = GetDocument(componentUiApp, objId.ProjectId);
            if (doc != null)
            {
                // Returns null if no element with that unique id exists in the found document.
                var pairElem = doc.GetElement(objId.UniqueId);
                return pairElem;
            }

            return null;
        }

        /// <summary>
        /// Get ConnectionNodeLinkElementStorageName's ElementId value from extendable storage by Revit Element.
        /// </summary>
        /// <param name="elem"> Revit Element.</param>
        /// <returns><para> Return value of ConnectionNodeLinkElementStorageName field for </para>
        /// <para> schema SchemaId_ElementSettings of revit element Elem. </para></returns>
        public static ObjectId GetLinkIdFromElement(Element elem)
        {
            var elementSettings = new ElementSettings(elem, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));
            string projId = string.Empty;
            string uniqueId = string.Empty;
            // The stored value is parsed as XML. Without link data both ids stay empty, so the
            // result is never null.
            string xmlPath = elementSettings.GetValue(ConnectionNodeLinkElementStorageName);
            if (!string.IsNullOrEmpty(xmlPath))
            {
                var linkedElem = SerializeXmlBase.FromXmlString<LinkedElement>(xmlPath);
                projId = linkedElem.ProjectId;
                uniqueId = linkedElem.UniqueId;
            }

            var objId = new ObjectId(projId, uniqueId);
            return objId;
        }

        /// <summary>
        /// Get connection node link linked document path if it is stored to SchemaId_ElementSettings schema's ConnectionNodeLinkElementStorageName field.
        /// </summary>
        /// <param name="elem"> Revit element having ConnectionNodeLinkElementStorageName schema data.</param>
        /// <returns> return the linked document path. </returns>
        public static string GetLinkedElementProjectPath(Element elem)
        {
            ObjectId objId = GetLinkIdFromElement(elem);
            // No project id means the element carries no link.
            if (string.IsNullOrEmpty(objId.ProjectId))
            {
                return null;
            }

            var projectLinkManager = new DocumentLinkManager(elem.Document, ConnectionNodeLinkProjectDataStorageName);
            LinkedDocumentSettings linkedDocSettings = projectLinkManager.DocumentSettings();
            if (linkedDocSettings != null)
            {
                // The path is read from this element's document settings, keyed by the other
                // side's project id.
                return linkedDocSettings.LinkedDocumentPath(objId.ProjectId);
            }

            return null;
        }

        /// <summary>
        /// Check connection node is valid and linked. Validate if firstElem and secondElem are linked and are valid state.
        /// </summary>
        /// <param name="pairElem">first connection node element.</param>
        /// <param name="pairElem2">second connection node element.</param>
        /// <param name="linkStatus">connection node link status.</param>
        /// <returns>returns true if they are linked and are valid state.</returns>
        public static bool IsLinkValid(Element pairElem, Element pairElem2, out LinkStatus linkStatus)
        {
            // Status escalates as checks pass: None if an element is missing, Incomplete if either
            // lacks link data, Broken if the ids don't point at each other, else Temporary or
            // Permanent.
            linkStatus = LinkStatus.None;
            if (pairElem == null || pairElem2 == null)
            {
                return false;
            }

            linkStatus = LinkStatus.Incomplete;
            ObjectId pairLinkId = GetLinkIdFromElement(pairElem);
            if (pairLinkId.IsEmpty)
            {
                return false;
            }

            ObjectId pairLinkId2 = GetLinkIdFromElement(pairElem2);
            if (pairLinkId2.IsEmpty)
            {
                return false;
            }

            linkStatus = LinkStatus.Broken;
            var projectLinkManager = new DocumentLinkManager(pairElem.Document, ConnectionNodeLinkProjectDataStorageName);
            var projectLinkManager2 = new DocumentLinkManager(pairElem2.Document, ConnectionNodeLinkProjectDataStorageName);
            // Both directions must match. A link stored on only one side, or pointing at a
            // different element, counts as Broken.
            if (!pairLinkId.ProjectId.Equals(projectLinkManager2.ProjectId(), StringComparison.Ordinal) ||
                !pairLinkId.UniqueId.Equals(pairElem2.UniqueId, StringComparison.Ordinal))
            {
                return false;
            }

            if (!pairLinkId2.ProjectId.Equals(projectLinkManager.ProjectId(), StringComparison.Ordinal) ||
                !pairLinkId2.UniqueId.Equals(pairElem.UniqueId, StringComparison.Ordinal))
            {
                return false;
            }

            // Temporary if either side lives in a linked document instance, Permanent only when
            // both are open project documents.
            bool isDocLinked = pairElem.Document.IsLinked || pairElem2.Document.IsLinked;
            linkStatus = isDocLinked ? LinkStatus.Temporary : LinkStatus.Permanent;
            return true;
        }

        /// <summary>
        /// Unlink connection nodes by deleting it.
        /// </summary>
        /// <param name="firstConnectionNode">first connection node element.</param>
        /// <param name="secondConnectionNode">second connection node element.</param>
        /// <param name="transactionText">transaction text.</param>
        public static void Unlink(Element firstConnectionNode, Element secondConnectionNode, string transactionText)
        {
            MTraceFunc traceFunc = new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod());
            using (traceFunc)
            {
                // Remove current pair node from currently open document (active document).
                if (firstConnectionNode != null)
                {
                    // Transactions are per document, so each node is deleted and committed
                    // separately. If the second deletion fails, the first stays deleted.
                    using (var transDoc = new Transaction(firstConnectionNode.Document, transactionText))
                    {
                        transDoc.Start();
                        firstConnectionNode.Document.Delete(firstConnectionNode.Id);
                        transDoc.Commit();
                    }
                }

                // Remove second pair node.
                if (secondConnectionNode != null)
                {
                    using (var transDoc = new Transaction(secondConnectionNode.Document, transactionText))
                    {
                        transDoc.Start();
                        secondConnectionNode.Document.Delete(secondConnectionNode.Id);
                        transDoc.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// A central model path, when present, is preferred over the local path so local copies of
        /// a workshared model report the same path. Never-saved documents give an empty PathName.
        /// </summary>
        public static string DocumentPath(Document doc)
        {
            string nodeDocument = string.Empty;
            ModelPath centralPath = doc.GetWorksharingCentralModelPathSafe();
            if (centralPath != null)
            {
                nodeDocument = ModelPathUtils.ConvertModelPathToUserVisiblePath(centralPath);
            }
            else
            {
                nodeDocument = doc.PathName;
            }

            return nodeDocument;
        }
        
        /// <summary>
        /// Add document if not already exist in set. Note this method will not add doc if the doc is not valid.
        /// </summary>
        /// <param name="doc"> source doc.</param>
        /// <param name="documentSet"> target doc set.</param>
        public static void AddUniqueDocumentToDocumentSet(Document doc, ref DocumentSet documentSet)
        {
            if (doc == null)
            {
                return;
            }

            // Closed or otherwise invalid documents are skipped rather than inserted.
            if (!doc.IsValidObject)
            {
                return;
            }

            // Contains keeps the set free of duplicates.
            if (!documentSet.Contains(doc))
            {
                documentSet.Insert(doc);
            }
        }

        /// <summary>
        /// Add document of element if not already exist in set. Note this method will not add doc if the doc is not valid.
        /// </summary>
        /// <param name="elem"> source element's doc.</param>
        /// <param name="documentSet"> target doc set.</param>
        public static void AddUniqueDocumentToDocumentSet(Element elem, ref DocumentSet documentSet)
        {
            if (elem == null)
            {
                return;
            }

            if (!elem.IsValidObject)
            {
                return;
            }

            var doc = elem.Document;
            if (!doc.IsValidObject)
            {
                return;
            }

            if (!documentSet.Contains(doc))
            {
                documentSet.Insert(doc);
            }
        }
    }
}
