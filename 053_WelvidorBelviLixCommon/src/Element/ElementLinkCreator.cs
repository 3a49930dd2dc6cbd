using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Project;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Common.Element
{
    /// <summary>
    /// Links two elements, possibly of two projects: each element stores the project id and unique
    /// id of the other (read back by ConnectionNodeLinkUtils), and each project records the other
    /// project and its path. A project without an id gets a new one.
    /// </summary>
    public class ElementLinkCreator
    {
        private readonly string transactionName;
        private readonly string projectStorageName;
        private readonly string elementStorageName;

        public ElementLinkCreator(string transactionName, string projectStorageName, string elementStorageName)
        {
            this.transactionName = transactionName;
            this.projectStorageName = projectStorageName;
            this.elementStorageName = elementStorageName;
        }

        /// <summary>Told of a refused link or a renamed project.</summary>
        public Action<LinkErrorCodes> LinkErrorHandler { get; set; }

        /// <summary>
        /// Writes the link; false when it is refused (two different documents with one project id)
        /// or a transaction does not commit.
        /// </summary>
        public bool CreateElementLink(Autodesk.Revit.DB.Element first, Autodesk.Revit.DB.Element second)
        {
            var firstProject = new DocumentLinkManager(first.Document, projectStorageName);
            var secondProject = new DocumentLinkManager(second.Document, projectStorageName);
            string firstId = firstProject.ProjectId();
            string secondId = second.Document.Equals(first.Document) ? firstId : secondProject.ProjectId();
            if (!second.Document.Equals(first.Document) && !string.IsNullOrEmpty(firstId) && firstId == secondId)
            {
                LinkErrorHandler?.Invoke(LinkErrorCodes.kProjectAlreadyExistsError);
                return false;
            }
            firstId = string.IsNullOrEmpty(firstId) ? Guid.NewGuid().ToString() : firstId;
            secondId = second.Document.Equals(first.Document) ? firstId : string.IsNullOrEmpty(secondId) ? Guid.NewGuid().ToString() : secondId;

            string knownPath = firstProject.DocumentSettings()?.LinkedDocumentPath(secondId);
            if (!string.IsNullOrEmpty(knownPath) && knownPath != second.Document.PathName)
            {
                LinkErrorHandler?.Invoke(LinkErrorCodes.kProjectRenamed);
            }

            return Write(first.Document, () =>
                {
                    firstProject.CreateLink(firstId, secondId, second.Document.PathName);
                    Store(first, secondId, second.UniqueId);
                })
                && Write(second.Document, () =>
                {
                    secondProject.CreateLink(secondId, firstId, first.Document.PathName);
                    Store(second, firstId, first.UniqueId);
                });
        }

        private void Store(Autodesk.Revit.DB.Element element, string projectId, string uniqueId)
        {
            var settings = new ElementSettings(element, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));
            new LinkedElement { ProjectId = projectId, UniqueId = uniqueId }.SaveToString(out string xml);
            settings.SetValue(elementStorageName, xml);
            settings.SaveSettings();
        }

        /// <summary>Runs the change in its own transaction unless one is already open.</summary>
        private bool Write(Document document, Action change)
        {
            if (document.IsModifiable)
            {
                change();
                return true;
            }
            using (var transaction = new Transaction(document, transactionName))
            {
                transaction.Start();
                change();
                return transaction.Commit() == TransactionStatus.Committed;
            }
        }
    }
}
