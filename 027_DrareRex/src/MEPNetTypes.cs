using System.Collections.Generic;

namespace DrareRex
{
    /// <summary>What kind of element a node of an MEP run is.</summary>
    public enum MEPClassType
    {
        Unknown,
        Pipe,
        PipeFitting,
        Connecter,
        DevAccessory,
        Terminal,
        EndTerminal,
    }

    /// <summary>Whether a route element is a straight segment or a fitting.</summary>
    public enum MEPLineType
    {
        LineSegement,
        Fitting,
    }

    /// <summary>One branch segment of a route, with its usable length.</summary>
    public class MEPSegment
    {
        public double AvLength;
    }

    /// <summary>Gives the ids that belong together with the picked ones (a whole support assembly).</summary>
    public interface IGroupObjects
    {
        IList<long> GetGroupObjects(IList<long> pickedIds);
    }
}
