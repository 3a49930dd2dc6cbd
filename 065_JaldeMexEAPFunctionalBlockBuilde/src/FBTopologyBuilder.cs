/*
 * Links a source and its loads to a distribution bunch in place. The three Build overloads call
 * down in a chain: first Downstream is filled with the loads, then Upstream is replaced with the
 * single source.
 */
using System;
using System.Collections.Generic;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable()]
    public class FBTopologyBuilder
    {

        public DistributionBunch Build(SourceBunch sb, List<LoadBunch> loads)
        {
            // Uses a new BusbarDistributionBunch when the caller supplies none.
            DistributionBunch db = new BusbarDistributionBunch();
            return this.Build(sb, db, loads);
        }

        public DistributionBunch Build(SourceBunch sb, DistributionBunch db, List<LoadBunch> loads)
        {
            // Returns the same db instance, modified in place. Any earlier upstream or downstream
            // entries are discarded.
            DistributionBunch busbar = Build(db, loads);
            busbar.Upstream.Clear();
            busbar.Upstream.Add(sb);
           return busbar;
        }
        public DistributionBunch Build(DistributionBunch db, List<LoadBunch> loads)
        {
            // Clearing first means a repeated call replaces the loads rather than appending to
            // them.
            db.Downstream.Clear();
            db.Downstream.AddRange(loads);
           return db;
        }
    }
}
