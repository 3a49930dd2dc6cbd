/*
 * Groups one host Revit element with the family instances attached to it, each wrapped with
 * product data. Every constructor chains to the host-only one, which sets up an empty attachment
 * list that the others replace or extend. Equality and hashing use only the host element's id and
 * ignore the attachments. DeleteAttachedElements removes the attachments from the Revit document
 * and then empties the list.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using System;
using System.Linq;

namespace Welvidor.BelviLix.Common.Product
{
    public class ProductAttachmentBundle<THostPr, TAttachmentPr> : IEquatable<IElementBased>, IElementBased, ICloneable
    {

        public ProductAttachmentBundle(ProductInstance<Autodesk.Revit.DB.Element, THostPr> host, ProductInstance<FamilyInstance, TAttachmentPr> attached)
            : this(host)
        {
            AttachedElements = new List<ProductInstance<FamilyInstance, TAttachmentPr>>() { attached };

        }
        public ProductAttachmentBundle(ProductInstance<Autodesk.Revit.DB.Element, THostPr> host,
                ProductInstance<FamilyInstance, TAttachmentPr> attached1, ProductInstance<FamilyInstance, TAttachmentPr> attached2)
            : this(host)
        {
            AttachedElements = new List<ProductInstance<FamilyInstance, TAttachmentPr>>() { attached1, attached2 };
        }

        public ProductAttachmentBundle(ProductInstance<Autodesk.Revit.DB.Element, THostPr> host, IEnumerable<ProductInstance<FamilyInstance, TAttachmentPr>> attachments)
            : this(host)
        {
            // Adds to the empty list made by the chained constructor instead of replacing it, so
            // the bundle owns its own list.
            AttachedElements.AddRange(attachments);
        }

        public ProductAttachmentBundle(ProductInstance<Autodesk.Revit.DB.Element, THostPr> host)
        {
            this.HostInstance = host;
            AttachedElements = new List<ProductInstance<FamilyInstance, TAttachmentPr>>();
        }

        /// <summary>
        /// Host element properties wrapped in one object.
        /// </summary>

        public ProductInstance<Autodesk.Revit.DB.Element, THostPr> HostInstance { get; private set; }


        /// <summary>
        /// Host element instance.
        /// </summary>
        public Autodesk.Revit.DB.Element ApiElement => HostInstance?.Instance;

        /// <summary>
        /// Collection of attachment Revit instances with their product info.
        /// </summary>
        public List<ProductInstance<FamilyInstance, TAttachmentPr>> AttachedElements { get; private set; }

        /// <summary>
        /// Delete from database all the attached elements.
        /// </summary>
        public void DeleteAttachedElements()
        {
            AttachedElements?.ForEach(ae =>
           {
               if (ae.Instance != null)
               {
                   // Each attachment is deleted through its own element's document, so the bundle
                   // needs no document of its own.
                   Document doc = ae.Instance.Document;
                   doc.Delete(ae.Instance.Id);
               }
           });
            // Clearing after deletion keeps the list from holding wrappers around deleted
            // elements.
            AttachedElements.Clear();
        }

        #region IEquatable
        public bool Equals(IElementBased other)
        {
            // When either side has no host element, the two match only if both lack one. Otherwise
            // their ids are compared, so different wrappers of the same element are equal.
            if ((ApiElement == null) || (other.ApiElement == null))
            {
                return ApiElement == other.ApiElement;
            }

            return ApiElement.Id.Equals(other.ApiElement.Id);
        }

        public override bool Equals(object obj)
        {
            IElementBased oa = obj as IElementBased;

            if (oa == null)
            {
                // Objects that are not IElementBased fall back to object equality, which for a
                // class is reference equality.
                return base.Equals(obj);
            }
            return Equals(oa);
        }

        public override int GetHashCode()
        {
            ElementId oid = ApiElement?.Id;
            if (oid == null)
            {
                // All bundles without a host element hash to -1, which agrees with Equals treating
                // any two of them as equal.
                return -1;
            }

            return oid.GetValue().GetHashCode();
        }

        #endregion

        public object Clone()
        {
            // Makes a shallow copy: the host wrapper and the attachment wrappers are shared and
            // only the list is new. Adding or removing attachments on the clone leaves the
            // original's list unchanged.
            ProductAttachmentBundle<THostPr, TAttachmentPr> nb = new ProductAttachmentBundle<THostPr, TAttachmentPr>(
                HostInstance,
                AttachedElements.ConvertAll(inst => inst).ToList());

            return nb;
        }
    }
}
