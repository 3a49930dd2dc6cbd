/*
 * Picks the migration bunch class that wraps a group of components. If a component's type
 * implements one of the mapped base interfaces, that decides the class, which is created by
 * reflection with the list as its constructor argument. Otherwise the circuit-breaker and switch
 * counts choose an interconnection bunch, or none.
 */
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology {
	public class FunctionalBunchFactory {

		private Dictionary<Type, Type> map = new Dictionary<Type, Type>();
		private FunctionalBunchFactory() {
			map.Add(typeof(IBusbarBase), typeof(PPMBusbarBunch));
			map.Add(typeof(ILvNetworkFeederBase), typeof(PPMLVSourceBunch));
			map.Add(typeof(ISourceBase), typeof(PPMMVSourceBunch));
			map.Add(typeof(ISynchronousGeneratorBase), typeof(PPMGeneratorBunch));
			map.Add(typeof(ILoadBase), typeof(PPMPassiveLoadBunch));
			map.Add(typeof(ISocketLoadBase), typeof(PPMSocketLoadBunch));
			map.Add(typeof(ICapacitorBase), typeof(PPMCapacitorBunch));
		}
		
		public static FunctionalBunchFactory Instance {
			get {
				return ThreadSafeSingleton<FunctionalBunchFactory>.Instance;
			}
		}

		private IComponentBase GetBase(List<PPMComponentBase> compList) {
			// Priority goes source, then distribution, then load; the first matching component of
			// the highest kind present wins, and the result is null if none match.
			IComponentBase b = compList.Find(x => x is ISourceComponentBase) as IComponentBase;
			b = b != null ? b : compList.Find(x => x is IDistributionComponentBase) as IComponentBase;
			b = b != null ? b : compList.Find(x => x is ILoadComponentBase) as IComponentBase;

			return b;
		}

		private PPMFunctionalBunch GetInterConnection(List<PPMComponentBase> compList) {
			// For example, one breaker plus one switch gives a breaker-switch bunch and two
			// breakers give a breaker-breaker bunch. Any other mix returns null, which
			// BuildFunctionalBlocks drops.
			int count = compList.Count(x => x is ICircuitBreakerBase);
			if (count == 2) {
				return new PPMCBCBInterConnectionBunch(compList);
			} else {
				PPMComponentBase switchObj = compList.Find(x => x is ISwitchBase);
				if (count == 1 && switchObj != null) {
					return new PPMCBSwitchInterConnectionBunch(compList);
				}
			}

			return null;
		}

		public PPMFunctionalBunch Create(List<PPMComponentBase> compList) {
			PPMFunctionalBunch b = null;

			foreach (PPMComponentBase cmp in compList) {
				// Components are tried in list order, so the first mapped component decides the
				// bunch type for the whole group.
				Type t = map.Keys.ToList().Find(x => x.IsAssignableFrom(cmp.GetType()));
				if (t != null) {
					Type tt = map[t];
					b = (PPMFunctionalBunch)Activator.CreateInstance(tt, compList);
					return b;
				}
			}

			b = GetInterConnection(compList);
			return b;
		}
	}
}
