/*
 * Defines migration bunch classes that each create one net functional bunch and set its origin
 * from a terminal of a component in the source drawing. Busbar-based bunches anchor on the first
 * busbar terminal, shifted along X. Breaker-based bunches anchor directly on the first circuit
 * breaker's first terminal. GetOriginPoint throws if the required component type, its id or the
 * terminal is missing, so each bunch needs that component in its list.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology {
	public class PPMBtsDistributionBunch : PPMFunctionalBunch { 
		public PPMBtsDistributionBunch(List<PPMComponentBase> components) : base(components) { } 
		public override FunctionalBunch CreateNetFunctionalBunch(Database db) { 
			FunctionalBunch bunch = new BtsDistributionBunch();
			Point3d p = GetOriginPoint(db, typeof(IBusbarBase), 0);
			// Shifts the origin 80 drawing units along X: a busbar terminal at (100, 50, 0) gives
			// an origin of (180, 50, 0).
			p = new Point3d(p.X + 80, p.Y, p.Z);
			ExtendedProperties.SetOrigin(bunch, p);
			return bunch; 
		} 
	}

	public class PPMBtsRiserBunch : PPMFunctionalBunch { 
		public PPMBtsRiserBunch(List<PPMComponentBase> components) : base(components) { } 
		public override FunctionalBunch CreateNetFunctionalBunch(Database db) { 
			FunctionalBunch bunch = new BtsRiserBunch();
			Point3d p = GetOriginPoint(db, typeof(IBusbarBase), 0);
			// Applies the same 80-unit X shift from the first busbar terminal as the distribution
			// bunch.
			p = new Point3d(p.X + 80, p.Y, p.Z);
			ExtendedProperties.SetOrigin(bunch, p);
			return bunch; 
		} 
	}

	public class PPMBusbarBunch : PPMFunctionalBunch { 
		public PPMBusbarBunch(List<PPMComponentBase> components) : base(components) { }
		public override FunctionalBunch CreateNetFunctionalBunch(Database db) {
			FunctionalBunch bunch = new BusbarDistributionBunch();
			Point3d p = GetOriginPoint(db, typeof(IBusbarBase), 0);
			// Applies the same 80-unit X shift from the first busbar terminal; this is the class
			// the factory maps busbar components to.
			p = new Point3d(p.X + 80, p.Y, p.Z);
			ExtendedProperties.SetOrigin(bunch, p);
			return bunch; 
		} 
	}

	public class PPMCapacitorBunch : PPMFunctionalBunch { 
		public PPMCapacitorBunch(List<PPMComponentBase> components) : base(components) { } 
		public override FunctionalBunch CreateNetFunctionalBunch(Database db) {
			FunctionalBunch bunch = new CapacitorBunch();
			// A capacitor bunch is placed on the first terminal of its first circuit breaker, so a
			// group without a breaker throws here.
			Point3d p = GetOriginPoint(db, typeof(ICircuitBreakerBase), 0);
			ExtendedProperties.SetOrigin(bunch, p);
			return bunch;
		} 
	}

	public class PPMCBCBInterConnectionBunch : PPMFunctionalBunch { 
		public PPMCBCBInterConnectionBunch(List<PPMComponentBase> components) : base(components) { } 
		public override FunctionalBunch CreateNetFunctionalBunch(Database db) { 
			FunctionalBunch bunch = new InterConnectionProtectionWiringProtectionBunch();
			// With two breakers in the group, the one found first in the component list supplies
			// the origin.
			Point3d p = GetOriginPoint(db, typeof(ICircuitBreakerBase), 0);
			ExtendedProperties.SetOrigin(bunch, p);
			return bunch; 
		} 
	}

	public class PPMCBInterconnectionProtectionWiringBtsBunch : PPMFunctionalBunch { 
		public PPMCBInterconnectionProtectionWiringBtsBunch(List<PPMComponentBase> components) : base(components) { }
		public override FunctionalBunch CreateNetFunctionalBunch(Database db) { 
			FunctionalBunch bunch = new InterConnectionProtectionWiringBtsBunch();
			// Uses the first breaker's first terminal with no shift.
			Point3d p = GetOriginPoint(db, typeof(ICircuitBreakerBase), 0);
			ExtendedProperties.SetOrigin(bunch, p);
			return bunch; 
		} 
	}

	public class PPMCBInterconnectionProtectionWiringBunch : PPMFunctionalBunch { 
		public PPMCBInterconnectionProtectionWiringBunch(List<PPMComponentBase> components) : base(components) { }
		public override FunctionalBunch CreateNetFunctionalBunch(Database db) { 
			FunctionalBunch bunch = new InterConnectionProtectionWiringBunch();
			Point3d p = GetOriginPoint(db, typeof(ICircuitBreakerBase), 0);
			ExtendedProperties.SetOrigin(bunch, p);
			return bunch; 
		} 
	}

	public class PPMCBSwitchInterConnectionBunch : PPMFunctionalBunch { 
		public PPMCBSwitchInterConnectionBunch(List<PPMComponentBase> components) : base(components) { } 
		public override FunctionalBunch CreateNetFunctionalBunch(Database db) {
			FunctionalBunch bunch = new InterConnectionProtectionWiringSwitchBunch();
			// The breaker, not the switch, supplies the origin, with no offset.
			Point3d p = GetOriginPoint(db, typeof(ICircuitBreakerBase), 0);
			ExtendedProperties.SetOrigin(bunch, p);
			return bunch; 
		} 
	}
}
