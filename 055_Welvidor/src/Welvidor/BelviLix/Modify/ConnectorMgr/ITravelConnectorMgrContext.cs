/*
 * Declares what a connector walk is given: a set of element ids and five callbacks, each taking a
 * host element and the caller's T value.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    /// <summary>
    /// The state and callbacks of one connector walk (ConnectorMgrUtility.TraversalConnectorMgr).
    /// </summary>
    public interface ITravelConnectorMgrContext<T>
    {
        HashSet<ElementId> AllElementIdArray { get; }

        Action<Element, T> ConnectorHostBeforeVisitCallback { get; }

        /// <summary>
        /// Of the five callbacks, only the checking one returns a bool.
        /// </summary>
        Func<Element, T, bool> ConnectorHostCheckingCallback { get; }

        Action<Element, T> ConnectorHostAfterCheckCallback { get; }

        Action<Element, T, Connector, Connector> ConnectorHostVisitingConnectedElementCallback { get; }

        Action<Element, T> ConnectorHostAfterVisitCallback { get; }
    }
}
