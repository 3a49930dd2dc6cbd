/*
 * Checks that the change handler removes a placed support only when a deleted id is the pipe it
 * was placed on. The helper loads a test model and points the shared interaction manager at a host
 * wrapper. It writes family and symbol data onto two model elements, places one instance on the
 * pipe and syncs the instance database. The test then reports deleted ids to the handler and
 * checks whether the instance is still in the model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using AlveVia;
using BrabeRex;
using DrareRex;
using Xunit;

namespace AldaZa.Tests
{
    public class DocumentChangeTests
    {
        /// <summary>The test model with a support placed on its pipe, the host side set up as the add-in's start does.</summary>
        private static Document ModelWithASupport(out SHInstance sh, out string pipeId)
        {
            SHCommonSettings.SHResourceManager = new System.Resources.ResourceManager("BelviLix.Plugins.SH.Res.SHRes", System.Reflection.Assembly.Load("BelviLix.Plugins.SH.Res"));
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            var doc = RevitHost.ModelFile.Load(application, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sh-model.txt"));
            var host = new RevitSHInteration(null, doc);
            SHInteractionManager.GetInstance().SHInteraction = host;
            sh = new SHInstance();
            sh.FamilyData.Code = "hg1";
            sh.SymbolData.Name = "DN100";
            var placement = sh.InstancePlacement;
            placement.Location = new Point3D(1524, 0, 3810);
            sh.InstancePlacement = placement;
            // Revit allows model changes only inside a started transaction, so the schema data is
            // written within one.
            using (var t = new Transaction(doc, "convert family"))
            {
                t.Start();
                host.restoreFamilySchemaData(doc.GetElement(new ElementId(30)).UniqueId, sh.FamilyData);
                host.restoreSymbolSchemaData(doc.GetElement(new ElementId(31)).UniqueId, sh.SymbolData);
                t.Commit();
            }
            pipeId = doc.GetElement(new ElementId(10)).UniqueId;
            // The pick point has the placement's x and y but a lower z (2743.2 against 3810), so
            // it lies on the pipe under the support.
            Point3D at = new Point3D(1524, 0, 2743.2);
            var pipe = host.getMEPModelData(new ElementIdentify(pipeId, ""), ref at);
            Assert.True(host.createInstanceInTransaction(sh, new List<MEPModelData> { pipe }, true));
            host.SyncSHInstanceDB();
            return doc;
        }

        [Fact]
        public void ASupportGoesWithThePipeItStoodOnAndStaysWhenSomethingElseIsDeleted()
        {
            var doc = ModelWithASupport(out SHInstance sh, out string pipeId);
            // The instance list is looked up by the document's hash code, the key under which the
            // database holds this document's supports.
            var db = SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode());

            // Element 20 is only reported, not removed, and it is not the pipe, so the support
            // must survive.
            DocumentChangedHandler.handleDeletedData(db, new List<string> { doc.GetElement(new ElementId(20)).UniqueId });
            Assert.NotNull(doc.GetElement(sh.InstanceID));

            using (var t = new Transaction(doc, "delete pipe"))
            {
                t.Start();
                doc.Delete(new ElementId(10));
                t.Commit();
            }
            // The pipe is removed from the model before its id is reported, so the handler sees
            // its host gone and deletes the support too.
            DocumentChangedHandler.handleDeletedData(db, new List<string> { pipeId });
            Assert.Null(doc.GetElement(sh.InstanceID));
        }
    }
}
