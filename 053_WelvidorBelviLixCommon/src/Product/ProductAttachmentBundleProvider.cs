/*
 * Builds and caches ProductAttachmentBundle objects for the elements of an IElementProvider, keyed
 * by host element id. The role given at construction decides how provider elements are read: as
 * hosts whose attachments are searched in the document, or as attached family instances grouped
 * under their hosts. The dictionary is filled on the first call to Bundles or FindBundleByHost and
 * reused after that. ResetBundles discards it, so the next call reads the model again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Common.Product
{
    public class ProductAttachmentBundleProvider<THostPr, TAttachmentPr>
    {
        private readonly IElementProvider elemProvider;
        private ElementAttachmentRole providedRole;
        private Dictionary<ElementId, ProductAttachmentBundle<THostPr, TAttachmentPr>> bundles;

        public ProductAttachmentBundleProvider(IElementProvider iep, ElementAttachmentRole providedRole)
        {
            if (iep == null)
            {
                throw new ArgumentNullException("iep");
            }

            elemProvider = iep;

            // A role with no case in FetchElementAttachments passes this check but leaves the
            // dictionary empty.
            if (providedRole == ElementAttachmentRole.None)
            {
                throw new ArgumentException("Attachment role (" + providedRole.ToString("G") + ") not supported");
            }

            this.providedRole = providedRole;
        }

        public List<ProductAttachmentBundle<THostPr, TAttachmentPr>> Bundles
        {
            get
            {
                if (bundles == null)
                {
                    // The capacity is the provider's element count, which matches the Host role,
                    // where each element gets one entry.
                    bundles = new Dictionary<ElementId, ProductAttachmentBundle<THostPr, TAttachmentPr>>(elemProvider.Elements.Count());
                    FetchElementAttachments();
                }

                // Returns a new list on each call, so callers can change it without touching the
                // cache, but the bundles inside it are shared.
                return bundles.Values.ToList();

            }
        }
        /// <summary>
        /// Reset the cached bundles.
        /// </summary>
        public void ResetBundles()
        {
            bundles = null;
        }

        public ProductAttachmentBundle<THostPr, TAttachmentPr> FindBundleByHost(ElementId hostId)
        {
            if (bundles == null)
            {
                bundles = new Dictionary<ElementId, ProductAttachmentBundle<THostPr, TAttachmentPr>>(elemProvider.Elements.Count());
                FetchElementAttachments();
            }

            // Returns null for an id with no bundle, for example when the Attachment role is in
            // use and the id is not a host of any provider element.
            if (!bundles.ContainsKey(hostId))
            {
                return null;
            }
            return bundles[hostId];
        }


        /// <summary>
        /// Fetch elements attachments according to required attachment role.
        /// </summary>
        private void FetchElementAttachments()
        {
            switch (providedRole)
            {
                case ElementAttachmentRole.Host:
                    FetchAttachedElementsByHosts();
                    break;
                case ElementAttachmentRole.Attachment:
                    FetchHostElementsByAttached();
                    break;
            }
        }


        private void FetchHostElementsByAttached()
        {
            foreach (FamilyInstance fi in elemProvider.Elements.OfType<FamilyInstance>())
            {
                // The first attached instance seen for a host creates its bundle and later ones
                // for that host are appended, so each host gets one bundle.
                if (!bundles.ContainsKey(fi.Host.Id))
                {
                    bundles.Add(fi.Host.Id, new ProductAttachmentBundle<THostPr, TAttachmentPr>(
                            new ProductInstance<Autodesk.Revit.DB.Element, THostPr>(fi.Host),
                            new ProductInstance<FamilyInstance, TAttachmentPr>(fi)));
                }
                else
                {
                    bundles[fi.Host.Id].AttachedElements.Add(new ProductInstance<FamilyInstance, TAttachmentPr>(fi));
                }
            }
        }



        private void FetchAttachedElementsByHosts()
        {

            // The document comes from the first provider element. With no elements the method
            // returns and the dictionary stays empty.
            Document doc = elemProvider.Elements.FirstOrDefault()?.Document;
            if (doc == null)
            {
                return;
            }

            foreach (var e in elemProvider.Elements)
            {
                // Every provider element gets a bundle even if nothing is attached to it.
                // Dictionary.Add throws on a repeated id, so provider elements must be distinct.
                bundles.Add(e.Id, new ProductAttachmentBundle<THostPr, TAttachmentPr>(
                        new ProductInstance<Autodesk.Revit.DB.Element, THostPr>(e)));
            }


            // Scans every family instance in the document, and each one hosted by a bundle key is
            // attached to that host's bundle.
            var allFamilyInstances = ElementIterGeneric.ElementsCollector<FamilyInstance>(doc);
            //Fetch attachments based on either the hosted/hosting elements
            //Hosts do not uniformly rely on only one of these mechanisms
            var attachmentsfiCandidates = allFamilyInstances.OfType<FamilyInstance>()
                .Where(fi =>  fi.Host != null ? bundles.ContainsKey(fi.Host.Id) : false);
            var attachmentsFiFinal = attachmentsfiCandidates.Select(
                        fi => new ProductInstance<FamilyInstance, TAttachmentPr>(fi));
            foreach (var fiP in attachmentsFiFinal)
            {
                bundles[fiP.Instance.Host.Id].AttachedElements.Add(fiP);
            }

            //Then fetch via fitting <-> fitting/pipe attachments
            if (attachmentsFiFinal.ToList().Count == 0)
            {
                // Connector matching runs only when no family instance in the document is hosted
                // by any provider element, for example pipes whose fittings are joined by
                // connectors.
                foreach (var fi in allFamilyInstances.OfType<FamilyInstance>())
                {
                    //check if connectors connect to known hosts
                    if (fi.MEPModel?.ConnectorManager?.Connectors != null)
                    {

                        if (fi.MEPModel?.ConnectorManager?.Connectors != null)
                        {

                            bool ready = false;
                            // The first connected ref owned by a bundle key gets this instance and
                            // both loops stop, so an instance joined to two hosts goes only to the
                            // first one found.
                            foreach (Connector conn in fi.MEPModel.ConnectorManager.Connectors)
                            {
                                foreach (Connector subConn in conn.AllRefs)
                                {
                                    if (bundles.ContainsKey(subConn.Owner.Id))
                                    {
                                        bundles[subConn.Owner.Id].AttachedElements.Add(new ProductInstance<FamilyInstance, TAttachmentPr>(fi));
                                        ready = true;
                                        break;
                                    }
                                }
                                if (ready)
                                {
                                    break;
                                }
                            }

                        }
                    }
                }
            }

        }

    }
}
