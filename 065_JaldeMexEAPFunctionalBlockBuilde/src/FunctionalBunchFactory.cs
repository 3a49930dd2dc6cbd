/*
 * Builds the functional bunch that matches a set of network components, choosing the bunch class
 * from the exact runtime types present. A lone distribution component goes to the distribution
 * overload. Any other list must contain no distribution component; it is then matched against
 * source, load and capacitor types in a fixed priority. Failing those, it is classified as an
 * interconnection by counting protection and wiring components and checking for switchgear. Each
 * chosen bunch receives the components through its Transpose.
 */
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public class FunctionalBunchFactory
    {
        public DistributionBunch Create(DistributionComponent comp)
        {
            // These are exact type tests, not is, so a subclass never matches its parent's branch:
            // NetBtsRiser derives from NetBtsDistribution yet reaches only the riser branch. A
            // null comp throws on GetType.
            if (comp.GetType() == typeof(NetBusbar))
            {
                BusbarDistributionBunch blk = new BusbarDistributionBunch();
                blk.Transpose((NetComponent)comp);
                return blk;
            }
            if (comp.GetType() == typeof(NetBtsDistribution))
            {
                BtsDistributionBunch blk = new BtsDistributionBunch();
                blk.Transpose((NetComponent)comp);
                return blk;
            }
            if (comp.GetType() == typeof(NetBtsRiser))
            {
                BtsRiserBunch blkRiser = new BtsRiserBunch();
                blkRiser.Transpose((NetComponent)comp);
                return blkRiser;
            }            
            else
            {
                // Any other DistributionComponent type ends here with a GenericException naming
                // the type.
                string strMessage = string.Format("{0} is not a supported DistributionComponent", comp.GetType().ToString());
                throw new GenericException(strMessage);
            }

        }
        public FunctionalBunch Create(List<NetComponent> comps)
        {
            // A one-item list holding a distribution component is the only way this overload
            // returns a distribution bunch. An empty list skips this test and falls through to the
            // final null.
            if(comps.Count==1)
            {
                if (comps[0] is DistributionComponent)
                {
                    return Create((DistributionComponent)comps[0]);
                }
            }
            // Distribution components may not be mixed with others, so a distribution component
            // together with a NetCable throws NetworkException here.
            NetComponent distribComponent = comps.Find(delegate(NetComponent x) { return x is DistributionComponent; });
            if (distribComponent != null)
            {
                string strMessage = "Failed to create Functional Bunch, mix components along with busbar supplied";
                throw new NetworkException(strMessage);
            }
            // The first match wins, in this order: NetLvNetworkFeeder, NetSource,
            // NetSynchronousGenerator, NetLoad, NetSocket, NetVariableSpeedDrive,
            // NetAsynchronousMotor, NetCapacitor. A list holding both a NetVariableSpeedDrive and
            // a NetAsynchronousMotor therefore becomes a VariableSpeedDriveMotorLoadBunch.
            NetComponent component = comps.Find(delegate(NetComponent x) { return x.GetType() == typeof(NetLvNetworkFeeder); });
            if (component != null)
            {
                LVSourceBunch blk = new LVSourceBunch();
                blk.Transpose(comps);
                return blk;
            }
            component = comps.Find(delegate(NetComponent x) { return x.GetType() == typeof(NetSource); });
            if (component != null)
            {
                MVSourceBunch blk = new MVSourceBunch();
                blk.Transpose(comps);
                return blk;
            }
            component = comps.Find(delegate(NetComponent x) { return x.GetType() == typeof(NetSynchronousGenerator); });
            if (component != null)
            {
                GeneratorSourceBunch blk = new GeneratorSourceBunch();
                blk.Transpose(comps);
                return blk;
            }
            component = comps.Find(delegate(NetComponent x) { return x.GetType() == typeof(NetLoad); });
            if (component != null)
            {
                PassiveLoadBunch blk = new PassiveLoadBunch();
                blk.Transpose(comps);
                return blk;
            }
            component = comps.Find(delegate(NetComponent x) { return x.GetType() == typeof(NetSocket); });
            if (component != null)
            {
                SocketLoadBunch blk = new SocketLoadBunch();
                blk.Transpose(comps);
                return blk;
            }
            component = comps.Find(delegate(NetComponent x) { return x.GetType() == typeof(NetVariableSpeedDrive); });
            if (component != null)
            {
                VariableSpeedDriveMotorLoadBunch blk = new VariableSpeedDriveMotorLoadBunch();
                blk.Transpose(comps);
                return blk;
            }
            component = comps.Find(delegate(NetComponent x) { return x.GetType() == typeof(NetAsynchronousMotor); });
            if (component != null)
            {
                AsynchronousMotorLoadBunch blk = new AsynchronousMotorLoadBunch();
                blk.Transpose(comps);
                return blk;
            }
            component = comps.Find(delegate(NetComponent x) { return x.GetType() == typeof(NetCapacitor); });
            if (component != null)
            {
                CapacitorBunch blk = new CapacitorBunch();
                blk.Transpose(comps);
                return blk;
            }
            // From here on, counts drive the interconnection choice, so adding or removing one
            // wiring or protection component can change the resulting bunch class.
            List<NetComponent> protectionComponents = comps.FindAll(delegate(NetComponent x) { return x is ProtectionComponent; }).ToList();
            List<NetComponent> wiringComponents = comps.FindAll(delegate(NetComponent x) { return x is WiringComponent; }).ToList();
            // component now holds the first SwitchgearComponent, or null; the branches below treat
            // it as the presence of switchgear.
            component = comps.Find(delegate(NetComponent x) { return x is SwitchgearComponent; });
            // Exactly one protection and no wiring wins before any switchgear test, whatever else
            // the list holds.
            if (protectionComponents != null && protectionComponents.Count == 1 && wiringComponents.Count == 0)
            {
                //InterConnection Block with only protection
                InterConnectionProtectionBunch blk = new InterConnectionProtectionBunch();
                blk.Transpose(comps);
                return blk;
            }
            else if (component != null && wiringComponents.Count == 0)
            {
                //inter connection With Switch Grear
                InterConnectionSwitchBunch blk = new InterConnectionSwitchBunch();
                blk.Transpose(comps);
                return blk;
            }
            else if (protectionComponents != null && wiringComponents != null && component != null)
            {
                // Reached with switchgear and at least one wiring component, since switchgear with
                // no wiring was taken just above.
                InterConnectionProtectionWiringSwitchBunch blk = new InterConnectionProtectionWiringSwitchBunch();
                blk.Transpose(comps);
                return blk;
            }
            else if (protectionComponents != null && wiringComponents != null && protectionComponents.Count == 2)
            {
                //InterConnection Block with two protection devices are Wired
                InterConnectionProtectionWiringProtectionBunch blk = new InterConnectionProtectionWiringProtectionBunch();
                // Reached without switchgear, so two protection devices take this branch even with
                // zero wiring.
                blk.Transpose(comps);
                return blk;
            }
            else if (protectionComponents != null && wiringComponents != null && wiringComponents.Count == 2)
            {
                // Two wiring components, no switchgear, and a protection count other than two, for
                // example one protection with two wiring.
                InterConnectionProtectionWiringBtsBunch blk = new InterConnectionProtectionWiringBtsBunch();
                blk.Transpose(comps);
                return blk;
            }
            else if (protectionComponents != null && wiringComponents != null && protectionComponents.Count == 1)
            {
                // One protection with wiring and no switchgear. Wiring counts of 0 and 2 were
                // caught above, so this branch sees 1, or 3 and more.
                InterConnectionProtectionWiringBunch blk = new InterConnectionProtectionWiringBunch();
                blk.Transpose(comps);
                return blk;
            }
            else
            {
                // Anything unmatched returns null. An empty list lands here because no type is
                // found, both counts are zero and no switchgear exists, so callers must check for
                // null.
                return null;
            }
            
        }

    }
}
