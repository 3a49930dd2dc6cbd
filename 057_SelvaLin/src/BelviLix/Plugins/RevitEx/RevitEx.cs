/*
 * Wraps a Revit element that may sit either in the current model or inside a linked model, keeping
 * the link instance and its total transform alongside it. Each wrapper gets a string id built from
 * element ids, and equality depends on that id alone, so the same element reached through two
 * different link instances counts as two elements. The extension on Reference checks whether the
 * reference points into a link and picks the matching constructor.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace BelviLix.Plugins.RevitEx
{
    public class RevitElement
    {
        private string _id;
        private ElementId _linkInstanceId;
        private Transform _totalTransform;
        private Element _curElement;
        private RevitLinkInstance _linkInstance;
        private Line _cropCenterLine;

        public string Id { get => _id; protected set => _id = value; }
        public ElementId LinkInstanceId { get => _linkInstanceId; protected set => _linkInstanceId = value; }
        public Transform TotalTransform { get => _totalTransform; protected set => _totalTransform = value; }
        public Element CurElement { get => _curElement; protected set => _curElement = value; }
        public RevitLinkInstance LinkInstance { get => _linkInstance; protected set => _linkInstance = value; }

        /// <summary>
        /// When linkInstance is null the element is treated as local: the link id stays invalid and
        /// the transform stays identity.
        /// </summary>
        public RevitElement(Element curElement, RevitLinkInstance linkInstance)
        {
            _curElement = curElement;
            _linkInstance = linkInstance;
            _linkInstanceId = ElementId.InvalidElementId;
            _totalTransform = Transform.Identity;

            if (_linkInstance != null)
            {
                _linkInstanceId = _linkInstance.Id;
                _totalTransform = _linkInstance.GetTotalTransform();
            }

            // Linked elements get a composite id "linkId;elementId" so that ids from different
            // link documents cannot collide. For link id 512 and element id 1024 the id is
            // "512;1024", while a local element 1024 gets just "1024".
            if ((LinkInstanceId != null) && (LinkInstanceId != ElementId.InvalidElementId))
            {
                long elementIdValue = ElemId.GetValue(curElement.Id);
                long linkIdValue = ElemId.GetValue(_linkInstanceId);
                _id = linkIdValue.ToString() + ";" + elementIdValue.ToString();
            }
            else
            {
                _id = ElemId.GetValue(curElement.Id).ToString();
            }
        }

        public RevitElement(Element curElement)
        {
            _linkInstanceId = ElementId.InvalidElementId;
            _totalTransform = Transform.Identity;
            _linkInstance = null;
            _curElement = curElement;
            _id = ElemId.GetValue(curElement.Id).ToString();
        }

        /// <summary>
        /// Neither constructor sets this, so it stays null until a caller assigns it.
        /// </summary>
        public Line CropCenterLine { get => _cropCenterLine; set => _cropCenterLine = value; }

        /// <summary>
        /// Two wrappers are equal when their id strings compare equal. A null argument, an object
        /// that is not a RevitElement, or a candidate with a null id gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            RevitElement other = obj as RevitElement;
            if (other == null || other._id == null)
                return false;
            return other._id.CompareTo(_id) == 0;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// For a linked element this returns the document that owns the link instance, not the
        /// linked document that the element itself belongs to.
        /// </summary>
        public Document GetCurrentDocument()
        {
            Document document = _curElement.Document;

            if (_linkInstance != null)
            {
                document = _linkInstance.Document;
            }

            return document;
        }

        public bool IsLinkedElement()
        {
            return _linkInstance != null;
        }
    }

    public static class ElementEx
    {
        /// <summary>
        /// A positive LinkedElementId marks a reference into a link. ElementId then names the link
        /// instance in doc, and the element is looked up in that instance's link document.
        /// </summary>
        public static RevitElement GetRevitElementByReference(this Reference reference, Document doc)
        {
            if (ElemId.GetValue(reference.LinkedElementId) > 0L)
            {
                RevitLinkInstance linkInstance = doc.GetElement(reference.ElementId) as RevitLinkInstance;
                return new RevitElement(linkInstance.GetLinkDocument().GetElement(reference.LinkedElementId), linkInstance);
            }

            return new RevitElement(doc.GetElement(reference.ElementId));
        }
    }
}
