/*
 * Draws a capacitor on a single-line diagram and keeps its drawing attributes in step with its
 * NetCapacitor model. Draw places the component block and then an annotation block tied to it. The
 * update methods read or write attributes through AttributeId or an explicit attribute reference.
 * UpdateAttribute throws when ComponentId or AttributeId is missing. UpdateDefaultValues fills the
 * model from regional defaults, then takes the target cos phi from the project parameters.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Ribbon.Project;

namespace JaldeMex.EAP.SingleLineDiagram
{
	internal class SLDCapacitor : SLDComponent, ISLDCapacitorPropagator
	{
		public SLDCapacitor(NetComponent comp) : base(comp)
		{
		}

		internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
		{
			// Draw comp
			var coOrdList = new Point3dCollection();
			// PlaceCompBlock fills coOrdList by ref and returns the block reference, and the
			// annotation block is placed from both, so this call must come first.
			var refObjectId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetCapacitor, pt, ref coOrdList, false);
			PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetCapacitorAtt, coOrdList, refObjectId, false);
			return coOrdList;
		}

		internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
		{
			if (!ComponentId.HasValue || !AttributeId.HasValue)
			{
				var message = string.Format(CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name);
				throw new GenericException(message);
			}

			// Names are compared case-insensitively by upper-casing both sides. ComponentChoice
			// sets the block's Visibility1 dynamic property instead of a text attribute.
			if (attName.ToUpper() == "ComponentChoice".ToUpper())
			{
				Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, "Visibility1", attVal);
			}
			else
			{
				// TargetCosPhi is written without a suffix even when the caller asks for one.
				if (attName.ToUpper() == "TargetCosPhi".ToUpper()) bAddSuffix = false;

				if (bAddSuffix)
				{
					// Only NetworkPollution passes true as Concat's last argument; every other
					// attribute passes false.
					if (attName.ToUpper() == "NetworkPollution".ToUpper())
						attVal = Decorator.Concat(attName, attVal, RegionalTypeEnumeration.BothAreSame, true);
					else
						attVal = Decorator.Concat(attName, attVal, RegionalTypeEnumeration.BothAreSame, false);
				}
				Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
			}
		}

		internal override void UpdateDefaultValues()
		{
			var c = NetComponent as NetCapacitor;

			// Read default values
			c.TargetCosPhi =
				Decorator.GetDefaultValue<NetCapacitor>(x => x.TargetCosPhi, RegionalTypeEnumeration.BothAreSame);
			c.InstallationType =
				Decorator.GetDefaultValue<NetCapacitor>(x => x.InstallationType, RegionalTypeEnumeration.BothAreSame);
			c.DownstreamReactivePowerToCompensate =
				Decorator.GetDefaultValue<NetCapacitor>(x => x.DownstreamReactivePowerToCompensate, RegionalTypeEnumeration.BothAreSame);
			c.UpstreamReactivePowerToCompensate =
				Decorator.GetDefaultValue<NetCapacitor>(x => x.UpstreamReactivePowerToCompensate, RegionalTypeEnumeration.BothAreSame);
			c.TotalReactivePowerToCompensate =
				Decorator.GetDefaultValue<NetCapacitor>(x => x.TotalReactivePowerToCompensate, RegionalTypeEnumeration.BothAreSame);
			// The NetworkPollution default goes through Concat with true, the same form
			// UpdateAttribute writes for it.
			var np = Decorator.GetDefaultValue<NetCapacitor>(x => x.NetworkPollution, RegionalTypeEnumeration.BothAreSame);
			c.NetworkPollution = Decorator.Concat<NetCapacitor>(x => x.NetworkPollution, np, RegionalTypeEnumeration.BothAreSame, true);
			c.CosPhiBeforeCompensation =
				Decorator.GetDefaultValue<NetCapacitor>(x => x.CosPhiBeforeCompensation, RegionalTypeEnumeration.BothAreSame);

			// This replaces the regional TargetCosPhi default read above, so the project's
			// electrical network value wins.
			var projectParameters = ProjectHelper.Instance.Project.ProjectParameters;
			c.TargetCosPhi = projectParameters.ElectricalNetworkParameters.TargetCosPhi.ToString();
		}

		internal override void UpdateProperties(Database db)
		{
			// Without an attribute block the model is left as it was.
			if (!AttributeId.HasValue) return;

			Dictionary<string, string> properties = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);
			Decorator.MigrateToEngine(ref properties);
			AttributeToProperty(properties);
			var c = NetComponent as NetCapacitor;
			// Set after AttributeToProperty, so it replaces any ComponentChoice read from the
			// attributes.
			c.ComponentChoice = "Capacitor"; // Default value;
		}

		public void UpdateCapacitorSteam(Database db, string upSteam, string downSteam, string totalSteam, string CosPhiBeforeCompensation)
		{
			// AttributeId.Value throws InvalidOperationException when no attribute block is
			// assigned.
			updateCapacitorAttribute(db, upSteam, downSteam, totalSteam, CosPhiBeforeCompensation, AttributeId.Value);
		}

		/// <summary>
		/// Overload for callers that supply the attribute reference instead of using this
		/// component's own.
		/// </summary>
		public void UpdateCapacitorSteam(Database db, string upSteam, string downSteam, string totalSteam, string CosPhiBeforeCompensation, ObjectId attID)
        {
			updateCapacitorAttribute(db, upSteam, downSteam, totalSteam, CosPhiBeforeCompensation, attID);
		}

		private void updateCapacitorAttribute(Database db, string upSteam, string downSteam, string totalSteam, string CosPhiBeforeCompensation, ObjectId attID)
        {
			// Upstream and downstream values are written as given, with no Concat.
			Utils.Instance.Dwg.UpdateAttribute(db, attID, "UpstreamReactivePowerToCompensate", upSteam);
			Utils.Instance.Dwg.UpdateAttribute(db, attID, "DownstreamReactivePowerToCompensate", downSteam);
			// The total is formatted twice: the BothAreSame form goes to the drawing attribute,
			// the United form goes to the model.
			var theTotal = Decorator.Concat<NetCapacitor>(x => x.TotalReactivePowerToCompensate, totalSteam, RegionalTypeEnumeration.BothAreSame);
			var qrVal = Decorator.Concat<NetCapacitor>(x => x.TotalReactivePowerToCompensate, totalSteam, RegionalTypeEnumeration.United);
			var c = NetComponent as NetCapacitor;
			c.QR = qrVal;
			// QR and TotalReactivePowerToCompensate both get the United form, so the model's total
			// can differ from the text shown in the drawing.
			c.TotalReactivePowerToCompensate = qrVal;
			Utils.Instance.Dwg.UpdateAttribute(db, attID, "TotalReactivePowerToCompensate", theTotal);
			Utils.Instance.Dwg.UpdateAttribute(db, attID, "CosPhiBeforeCompensation", CosPhiBeforeCompensation);
		}
	}
}
