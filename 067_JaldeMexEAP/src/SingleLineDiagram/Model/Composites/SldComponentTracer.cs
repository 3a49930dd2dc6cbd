/*
 * Walks the single-line-diagram connection graph depth first from a start component and returns
 * the components reached, in visit order. TraceParam carries the direction, an optional stopper
 * type, highlighting options and a callback that may veto a step; by default, breakers marked open
 * are skipped. SldComponentTracer takes one terminal step through Trace, recurses into the reached
 * component on success, and backtracks through the shared path TracedCompHistory when a component
 * has nothing left to try. The path and the level and column counters are static, so overlapping
 * traces would overwrite each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    internal class TraceParam
    {
        /// <summary>
        /// Leaves Direction at the enum's default value, Wait and Highlight false and no stopper.
        /// </summary>
        public TraceParam()
        {
            InitTracedList = true;
        }

        /// <summary>
        /// With the optional defaults, highlighting is on unless bHighlight is passed as false.
        /// </summary>
        public TraceParam(StreamTypeEnumeration dir, bool bWait = false, bool bHighlight = true, Type stopperNetCompType = null, bool bInitTracedList = true)
        {
            Direction = dir;
            Wait = bWait;
            Highlight = bHighlight;
            StopperNetCompType = stopperNetCompType;
            InitTracedList = bInitTracedList;
        }

        public StreamTypeEnumeration Direction { get; set; }
        public bool Wait { get; set; }
        public bool Highlight { get; set; }

        /// <summary>
        /// If the specified type is met in trace process, gracefully exit.
        /// </summary>
        public Type StopperNetCompType { get; set; }

        /// <summary>
        /// TraceStream sets this to false on the same object while recursing, so one object only
        /// resets the shared state for its first trace.
        /// </summary>
        public bool InitTracedList { get; set; }

        /// <summary>
        /// Set to null to follow breakers regardless of their state.
        /// </summary>
        public TraceManipulatorDelegate TraceManipulator = ManipulateCBTrace;

        public delegate void TraceManipulatorDelegate(SLDComponent tracedComp, ref TraceStatus status);

        /// <summary>
        /// This callback manipulates the trace flow from the specified CB. if the specified CB is IsClosed==False, the tracing is stepped back to the parent component.
        /// </summary>
        /// <param name="tracedComp"></param>
        /// <param name="status"></param>
        public static void ManipulateCBTrace(SLDComponent tracedComp, ref TraceStatus status)
        {
            // Null arrives when the step found nothing, e.g. on DeadEnd; the status is left
            // unchanged.
            if (tracedComp == null)
            {
            }
            else if (tracedComp.NetComponent as NetCircuitBreaker != null)
            {
                NetCircuitBreaker cb = tracedComp.NetComponent as NetCircuitBreaker;
                // IsClosed is a string: only the exact texts "No" and "False" count as open, so
                // "false" or any other text lets the trace pass.
                if (cb.IsClosed == "No" || cb.IsClosed== "False")
                {
                  // StepBack makes TraceStream skip this breaker and continue from the component
                  // that reached it, which may try its remaining terminals.
                  status = TraceStatus.StepBack;
                }
           }
        }
    };

    internal class SldComponentTracer
    {
        /// <summary>
        /// Current depth: raised when the trace enters a distribution component and lowered when
        /// one finishes with AllDone.
        /// </summary>
        static LevelColumnInfo levelColumn = new LevelColumnInfo();
        static SLDComponent prevBusbar = null;
        /// <summary>
        /// Next free column per level; level 0 starts at 0.
        /// </summary>
        static Dictionary<int, int> columnDict = new Dictionary<int, int>();

        /// <summary>
        /// Terminal keys already tried from this component; set to null when TraceStream returns
        /// past the stopper check, so a later trace from it starts fresh.
        /// </summary>
        internal List<int> TracedTerminalHistory { get; set; }
        /// <summary>
        /// Current path from the start component, used as a stack: tracing resumes at its last
        /// entry after a dead end, and TraceAllDirection does not re-enter components on it.
        /// </summary>
        internal static List<SLDComponent> TracedCompHistory { get; set; }

        private ITraceListner TraceListner { get; set; }

        private readonly SLDComponent comp = null;

        public SldComponentTracer(SLDComponent comp)
        {
            this.TraceListner = null;
            this.comp = comp;
        }

        protected void InitTrace()
        {
            if (TracedTerminalHistory == null)
            {
                TracedTerminalHistory = new List<int>();
            }
        }
        private static void IncreaseColumn(int level)
        {
            if (columnDict.ContainsKey(level))
            {
                columnDict[level]++;
            }
            else
            {
                columnDict.Add(level, 0);
            }
        }

        /// <summary>
        /// Each forward step, backtrack or step back is a nested recursive call whose result is
        /// appended, so recursion depth grows with the number of steps in the whole trace, not just
        /// with path length.
        /// </summary>
        public List<SLDComponent> TraceStream(TraceParam tp)
        {
            InitTrace();

            List<SLDComponent> tracedComponentList = new List<SLDComponent>();
            // Start of a new trace: resets the shared path and counters and places the start
            // component at level 0, column 0.
            if (tp.InitTracedList)
            {
                TracedCompHistory = new List<SLDComponent>();
                TracedCompHistory.Add(comp);
                tracedComponentList.Add(comp);
                levelColumn.Level = 0;
                levelColumn.Column = 0;
                comp.LevelColumn.Level = 0;
                comp.LevelColumn.Column = 0;
                columnDict.Clear();
                columnDict.Add(0, 0);
                if (comp.NetComponent as DistributionComponent != null)
                {
                    prevBusbar = comp;
                }
            }
            //if stopper component is met stop tracing
            if (tp.StopperNetCompType != null && tp.InitTracedList == false)
            {
                // Not applied on the first call, so a trace may start from a stopper type. The
                // caller has already listed the stopper. Every caller returns right after its
                // recursive call, so this early return ends the whole trace, including on a
                // backtrack to a stopper start.
                if (tp.StopperNetCompType.IsAssignableFrom(comp.NetComponent.GetType()))
                {
                    return tracedComponentList;
                }
            }



            if (tp.Highlight == true)
            {
                // Needs an open drawing; the entity is unhighlighted only after the Enter prompt
                // when Wait is set.
                Entity ent = Utils.Instance.Dwg.GetEntity(HostApplicationServices.WorkingDatabase, comp.ComponentId.Value, OpenMode.ForRead);
                ent.Highlight();
                if (tp.Wait == true)
                {
                    var ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                    Autodesk.AutoCAD.EditorInput.PromptStringOptions pstrOptions = new Autodesk.AutoCAD.EditorInput.PromptStringOptions("\nHit enter to continue...");
                    ed.GetString(pstrOptions);

                    // Unhightlight the line
                    ent.Unhighlight();
                }
                ent.Dispose();
            }

            SLDComponent targetComp = null;
            // The component's own ISldComponentTracer implementation, when present, takes
            // precedence over the default terminal rules.
            TraceStatus status = Trace(tp.Direction, out targetComp);

            if (tp.TraceManipulator != null)
            {
                tp.TraceManipulator(targetComp, ref status);
            }
            if (status == TraceStatus.Success)
            {
                // Entering a distribution component opens a new level, e.g. 0 to 1, whose column
                // counter starts at 0 when first seen.
                if (targetComp.NetComponent as DistributionComponent != null)
                {
                    levelColumn.Level++;
                    prevBusbar = targetComp;
                    if (!columnDict.ContainsKey(levelColumn.Level)) { columnDict.Add(levelColumn.Level, 0); }
                }

                // Components are given the level and column of the distribution component most
                // recently entered.
                targetComp.LevelColumn.Level = levelColumn.Level;
                targetComp.LevelColumn.Column = columnDict[levelColumn.Level];


                tracedComponentList.Add(targetComp);
                SldComponentTracer tracer = (SldComponentTracer)targetComp;
                    TracedCompHistory.Add(targetComp);
                    tp.InitTracedList = false;
                    List<SLDComponent> comps = tracer.TraceStream(tp);
                    tracedComponentList.AddRange(comps);
            }
            else if (status == TraceStatus.DeadEnd || status == TraceStatus.AllDone)
            {
                // This component is finished: it is popped from the path and tracing resumes at
                // the new last entry. When the start component pops itself the path is empty and
                // the trace ends.
                if (TracedCompHistory.Count > 0)
                {
                    if (comp.NetComponent as DistributionComponent != null && status == TraceStatus.AllDone )
                    {
                        // Post-increment: the finished distribution component takes the current
                        // column, and the counter moves on (0 assigned, counter becomes 1) before
                        // its level closes.
                        comp.LevelColumn.Column = columnDict[levelColumn.Level]++;
                        levelColumn.Level--;
                    }
                    TracedCompHistory.Remove(comp);
                    if (TracedCompHistory.Count > 0)
                    {
                        var component = TracedCompHistory.Last();
                        // Returning to a distribution component after a finished branch bumps that
                        // level's column, so the next branch gets the next column.
                        if (status == TraceStatus.AllDone && component.NetComponent as DistributionComponent != null)
                        {
                            if (columnDict.ContainsKey(levelColumn.Level))
                            {
                                columnDict[levelColumn.Level]++;    //increases column by 1
                            }

                            prevBusbar = component;
                        }

                        if (component != null)
                        {
                            SldComponentTracer tracer = (SldComponentTracer)component;
                            tp.InitTracedList = false;
                            List<SLDComponent> comps = tracer.TraceStream(tp);
                            tracedComponentList.AddRange(comps);
                        }
                    }
                }
            }
            else if (status == TraceStatus.StepBack)
            {
                // The skipped component is not entered; this component tries its remaining
                // terminals or backtracks.
                tp.InitTracedList = false;
                List<SLDComponent> comps = TraceStream(tp);
                tracedComponentList.AddRange(comps);
            }

            TracedTerminalHistory = null;
            return tracedComponentList;
        }

        /// <summary>
        /// Tries terminals in dictionary order, marking each as tried. A terminal leading to a
        /// component already on the path is used up and skipped, and AllDone follows once none
        /// remain.
        /// </summary>
        internal TraceStatus TraceAllDirection(out SLDComponent tracedComp)
        {
            tracedComp = null;

            foreach (var item in comp.Terminals)
            {
                if (!TracedTerminalHistory.Contains(item.Key))
                {
                    TracedTerminalHistory.Add(item.Key);
                    tracedComp = comp.Terminals[item.Key];
                    if (TracedCompHistory.Contains(tracedComp)) { continue; }
                    return TraceStatus.Success;
                }
            }
            return TraceStatus.AllDone;
        }


        /// <summary>
        /// The given terminal is tried once and marked; a missing terminal gives DeadEnd. A load
        /// returns DeadEnd without marking anything.
        /// </summary>
        internal TraceStatus TraceDownward(StreamTypeEnumeration dir, int term, out SLDComponent tracedComp)
        {
            // it's LoadComponent there's no downward connection
            if (comp.NetComponent as LoadComponent != null)
            {
                tracedComp = null;
                return TraceStatus.DeadEnd;
            }
            if (comp.Terminals.ContainsKey(term))
            {
                tracedComp = comp.Terminals[term];
                TracedTerminalHistory.Add(term);
                return TraceStatus.Success;
            }
            else
            {
                tracedComp = null;
                TracedTerminalHistory.Add(term);
                return TraceStatus.DeadEnd;
            }
        }

        internal TraceStatus TraceUpward(StreamTypeEnumeration dir, int term, out SLDComponent tracedComp)
        {
            // it's source component there's no upward connection
            if (comp.NetComponent as SourceComponent != null)
            {
                tracedComp = null;
                return TraceStatus.DeadEnd;
            }
            if (comp.Terminals.ContainsKey(term))
            {
                tracedComp = comp.Terminals[term];
                TracedTerminalHistory.Add(term);
                return TraceStatus.Success;
            }
            else
            {
                tracedComp = null;
                TracedTerminalHistory.Add(term);
                return TraceStatus.DeadEnd;
            }
        }

        /// <summary>
        /// Without a component-specific tracer, upstream follows terminal 1 and downstream follows
        /// terminal 2 (terminal 1 for sources), each only once. A second call in the same direction
        /// gives AllDone and the trace backtracks. Any other direction tries all terminals.
        /// </summary>
        private TraceStatus DefaultTrace(StreamTypeEnumeration dir, out SLDComponent tracedComp)
        {
            switch (dir)
            {
                case StreamTypeEnumeration.Upstream:
                    tracedComp = null;
                    return TracedTerminalHistory.Contains(1) == false ? TraceUpward(dir, 1, out tracedComp) : TraceStatus.AllDone;

                case StreamTypeEnumeration.Downstream:
                    tracedComp = null;
                    int tm = (comp.NetComponent as SourceComponent != null) ? 1 : 2;
                    return TracedTerminalHistory.Contains(tm) == false ? TraceDownward(dir, tm, out tracedComp) : TraceStatus.AllDone;

                default:
                    return TraceAllDirection(out tracedComp);
            }
        }


        internal TraceStatus Trace(StreamTypeEnumeration dir, out SLDComponent tracedComp)
        {
            TraceStatus status = comp is ISldComponentTracer
                            ? (comp as ISldComponentTracer).Trace(dir, out tracedComp)
                            : DefaultTrace(dir, out tracedComp);
            return status;
        }
    }
}
