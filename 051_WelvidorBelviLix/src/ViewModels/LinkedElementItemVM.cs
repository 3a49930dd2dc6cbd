/*
 * Models one row of a linked-element list: a Revit element's project name, name, circuit panel
 * value, connector size, link id and comments, plus a status kept in the base Role property. Init
 * fills the row from an element and sets Role to 1. Reset clears it and sets Role to 3.
 * SetCellStatus changes Role only while it isn't 1. Equality and hashing use the project name
 * together with the element's UniqueId, so pair lookups can find the same element through
 * different row objects.
 */
using System.Collections.Generic;
using System.Windows.Data;
using System;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	public class LinkedElementItemVM : SimpleItemVM, IEquatable<LinkedElementItemVM>
	{
		#region Constructors
		public LinkedElementItemVM()
		{
			// Reset leaves Role at 3, so a row with no element can take later statuses from
			// SetCellStatus.
			Reset();

		}

		public LinkedElementItemVM(Element elem)
		{
			// Passing true also records the document's active view as SelectionView.
			Init(elem, true);
			ShowUnlinkButton = true;

		}

		public LinkedElementItemVM(CRevConnector conn)
		{
			// The row shows the connector's owner element and keeps the connector itself.
			Init(conn.owner, true);
			Connector = conn;
			ShowUnlinkButton = true;
		}

		#endregion //Constructors

		#region MVVM methods
		public string ProjectName
		{
			get { return PropertyValue(() => ProjectName); }
			set { SetPropertyValue(() => ProjectName, value); }
		}


		public string System
		{
			get { return PropertyValue(() => System); }
			set { SetPropertyValue(() => System, value); }
		}


		public string ElementName
		{
			get { return PropertyValue(() => ElementName); }
			set { SetPropertyValue(() => ElementName, value); }
		}

		public string Size
		{
			get { return PropertyValue(() => Size); }
			set { SetPropertyValue(() => Size, value); }
		}

		public string ParameterLinkId
		{
			get { return PropertyValue(() => ParameterLinkId); }
			set { SetPropertyValue(() => ParameterLinkId, value); }
		}

		public string EditedParameterLinkId
		{
			get { return PropertyValue(() => EditedParameterLinkId); }
			set { SetPropertyValue(() => EditedParameterLinkId, value); }
		}

		public string Comments
		{
			get { return PropertyValue(() => Comments); }
			set { SetPropertyValue(() => Comments, value); }
		}

		public string EditedComments
		{
			get { return PropertyValue(() => EditedComments); }
			set { SetPropertyValue(() => EditedComments, value); }
		}

		public bool ShowUnlinkButton
		{
			get { return PropertyValue(() => ShowUnlinkButton); }
			set { SetPropertyValue(() => ShowUnlinkButton, value); }
		}

		public bool ShowWarning
		{
			get { return PropertyValue(() => ShowWarning); }
			set { SetPropertyValue(() => ShowWarning, value); }
		}

		#endregion //MVVM methods

		public ListCollectionView SystemList { get; set; }

		public Element Element { get; private set; }

		public Element ConnectionElement { get; set; }

		public CRevConnector Connector { get; set; }

		public View SelectionView { get; set; }

		protected List<SimpleItemVM> SystemItems { get; set; }

		#region Logic

		public void Init(Element elem, bool updateView = false)
		{
			// The fields below are assigned only when their parameter lookup succeeds; on a failed
			// lookup the earlier value stays, e.g. empty after Reset or the previous element's
			// value after an earlier Init.
			ProjectName = CRevString.nameFromPath(elem.Document.PathName);
			ElementName = elem.Name;
			// Role 1 marks a row holding an element, and SetCellStatus will not overwrite it.
			Role = 1;
			Element = elem;

			string paramLinkId = null;
			if (RevitCommonUtils.CElementParameters.tryGetValue(elem, RevitCommonUtils.CSharedParamId.LinkedElementId, ref paramLinkId))
			{
				ParameterLinkId = paramLinkId;
			}

			string comments = null;
			if (RevitCommonUtils.CElementParameters.tryGetValue(elem, BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, ref comments))
			{
				Comments = comments;
			}

			// SelectionView is updated only when asked and when the document has an active view;
			// otherwise the earlier view is kept.
			if (updateView && elem.Document.ActiveView != null)
			{
				SelectionView = elem.Document.ActiveView;
			}

			string sys = null;
			if (RevitCommonUtils.CElementParameters.tryGetValue(elem, BuiltInParameter.RBS_ELEC_CIRCUIT_PANEL_PARAM, ref sys))
			{
				System = sys;
			}

			CRevElement el = new CRevElement(elem);
			// Size is the first end connector's size; an element with no end connectors leaves
			// Size unchanged.
			if (el.endConnectors.size > 0)
			{
				Size = el.endConnectors.connectorAt(0).size.ToString();
			}
		}

		public void Reset()
		{
			ProjectName = string.Empty;
			ElementName = string.Empty;
			System = string.Empty;
			Size = string.Empty;
			ParameterLinkId = string.Empty;
			Comments = string.Empty;
			// Role 3 is the status of an empty row. EditedParameterLinkId, EditedComments,
			// ShowWarning and ShowUnlinkButton are not cleared here.
			Role = 3;
			Element = null;
			ConnectionElement = null;
			SelectionView = null;
			Connector = null;
		}

		#region IEquatable

		// Method to set item cell status (element found, multiple elements found, or element not found in the project)
		// Will not set status if the element data exists (row contains an element)
		public void SetCellStatus(LinkedCellStatus status)
		{
			// Because Init sets 1, an element-backed row keeps its status, while an empty row with
			// Role 3 takes whatever status is given.
			if (Role != 1)
			{
				Role = (int)status;
			}
		}

		// Method to get the item cell status
		public LinkedCellStatus GetCellStatus()
		{
			// Casts Role as is, so Init's 1 and Reset's 3 read back as the LinkedCellStatus
			// members with those numbers.
			return (LinkedCellStatus)Role;
		}

		public override int GetHashCode()
		{
			// Matches Equals: two equal rows both have an element and the same project name and
			// UniqueId, so they hash alike. The hash changes when Init or Reset changes Element or
			// ProjectName, so a row should not be altered while it is a key in a hash-based set.
			if (Element != null)
			{
				string codeString = ProjectName + Element.UniqueId;
				return codeString.GetHashCode();
			}

			return base.GetHashCode();
		}

		public override bool Equals(Object obj)
		{
			// Any object that isn't a row, including null, is unequal; rows go to the typed
			// overload.
			LinkedElementItemVM other = obj as LinkedElementItemVM;
			if (other == null)
				return false;

			return Equals(other);
		}

		public virtual bool Equals(LinkedElementItemVM otherItem)
		{
			// A row always equals itself. Otherwise equal only when both rows hold live elements
			// with the same project name and UniqueId. Deleted elements (IsValidObject false) never match another row.
			return ReferenceEquals(this, otherItem) || otherItem != null
				&& Element != null
				&& otherItem.Element != null
				&& Element.IsValidObject
				&& otherItem.Element.IsValidObject
				&& ProjectName.Equals(otherItem.ProjectName, global::System.StringComparison.Ordinal)
				&& Element.UniqueId.Equals(otherItem.Element.UniqueId, global::System.StringComparison.Ordinal);
		}

		#endregion // IEquatable
		#endregion // Logic
	}
}
