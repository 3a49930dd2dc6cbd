using System;
using System.Collections.Generic;
using System.Diagnostics;

internal static class Module1
{
    /// <summary>
    /// Only value1 is rounded, to 6 decimals. Equal, LessEqual and GreaterEqual treat values within
    /// 0.001 as equal, but Less and Greater are strict. The two kinds can overlap: 1.0004 against
    /// 1.0 is both Equal and Greater. Any other operator yields false.
    /// </summary>
    internal static bool CompareValues(double value1, BrabeRex.Operator op, double value2)
    {
        value1 = Math.Round(value1, 6);
        if (op == BrabeRex.Operator.Less)
        {
            return value1 < value2;
        }
        if (op == BrabeRex.Operator.LessEqual)
        {
            return Math.Abs(value1 - value2) < 0.001 || value1 < value2;
        }
        if (op == BrabeRex.Operator.Greater)
        {
            return value1 > value2;
        }
        if (op == BrabeRex.Operator.GreaterEqual)
        {
            return Math.Abs(value1 - value2) < 0.001 || value1 > value2;
        }
        if (op == BrabeRex.Operator.Equal)
        {
            return Math.Abs(value1 - value2) < 0.001;
        }
        return false;
    }

    /// <summary>
    /// The match is on exact type, so an instance of a subclass of the named relationship type
    /// returns false.
    /// </summary>
    internal static bool IsAssemblingRelationship(BrabeRex.SHRelationship rel)
    {
        return rel.GetType() == typeof(BrabeRex.AssemblingSHRelationship);
    }

    internal static bool IsRelationshipWithStructure(BrabeRex.SHRelationship rel)
    {
        return rel.GetType() == typeof(BrabeRex.SHRelationshipWithStructure);
    }

    internal static bool IsRelationshipWithMep(BrabeRex.SHRelationship rel)
    {
        return rel.GetType() == typeof(BrabeRex.SHRelationShipWithMEP);
    }

    internal static bool IsIntegratedRootRelationship(BrabeRex.SHRelationship rel)
    {
        return rel.GetType() == typeof(BrabeRex.IntegratedRootSHRelationship);
    }

    internal static bool IsAssemblyRootRelationship(BrabeRex.SHRelationship rel)
    {
        return rel.GetType() == typeof(BrabeRex.AssemblyRootSHRelationship);
    }

    /// <summary>
    /// Follows only the first parent id at each step. hasTraveled stops the walk on a cycle, and
    /// the id reached at that point is returned. An id missing from shDb is returned unchanged; the
    /// assert fires only in debug builds.
    /// </summary>
    internal static string FindTopAssemblingId(string searchId, Dictionary<string, BrabeRex.SHInstance> shDb, HashSet<string> hasTraveled)
    {
        Debug.Assert(shDb.ContainsKey(searchId));
        if (!shDb.ContainsKey(searchId))
        {
            return searchId;
        }
        if (hasTraveled == null)
        {
            hasTraveled = new HashSet<string>();
        }
        hasTraveled.Add(searchId);
        BrabeRex.AssemblingSHRelationship relationship = shDb[searchId].InstanceData.getAssemblingRelationship();
        if (relationship == null)
        {
            return searchId;
        }
        if (relationship.ParentIds.Count > 0 && shDb.ContainsKey(relationship.ParentIds[0]) && !hasTraveled.Contains(relationship.ParentIds[0]))
        {
            return FindTopAssemblingId(relationship.ParentIds[0], shDb, hasTraveled);
        }
        return searchId;
    }

    /// <summary>
    /// The root id is always included, even if shDb lacks it. Integrated child ids are added only
    /// if they exist in shDb.
    /// </summary>
    internal static HashSet<string> GetIntegratedGroupIds(string searchId, Dictionary<string, BrabeRex.SHInstance> shDb)
    {
        string rootId = FindTopAssemblingId(searchId, shDb, null);
        HashSet<string> ids = new HashSet<string>();
        ids.Add(rootId);
        if (shDb.ContainsKey(rootId))
        {
            BrabeRex.IntegratedRootSHRelationship relationship = shDb[rootId].InstanceData.getIntegratedRootSHRelationship();
            if (relationship != null && relationship.ChildrenIds.Count > 0)
            {
                foreach (string childId in relationship.ChildrenIds)
                {
                    if (shDb.ContainsKey(childId))
                    {
                        ids.Add(childId);
                    }
                }
            }
        }
        return ids;
    }

    /// <summary>
    /// A breadth-first walk upward through all assembling parents. It stops at the first dequeued
    /// instance with PartNo 0 and returns its id only if that instance is an assembly root part.
    /// Otherwise, or if the queue runs out, it returns null.
    /// </summary>
    internal static string FindAssemblyRootId(string searchId, Dictionary<string, BrabeRex.SHInstance> shList)
    {
        string rootId = null;
        Queue<string> queue = new Queue<string>();
        queue.Enqueue(searchId);
        while (queue.Count > 0)
        {
            string id = queue.Dequeue();
            if (!shList.ContainsKey(id))
            {
                continue;
            }
            BrabeRex.SHInstance instance = shList[id];
            if (instance.InstanceData.PartNo == 0)
            {
                if (instance.IsAssemblyRootPart())
                {
                    rootId = id;
                }
                break;
            }
            BrabeRex.AssemblingSHRelationship relationship = instance.InstanceData.getAssemblingRelationship();
            if (relationship == null)
            {
                continue;
            }
            foreach (string parentId in relationship.ParentIds)
            {
                queue.Enqueue(parentId);
            }
        }
        return rootId;
    }

    internal static HashSet<string> GetAssemblyGroupIds(string searchId, Dictionary<string, BrabeRex.SHInstance> shList)
    {
        HashSet<string> ids = new HashSet<string>();
        string rootId = FindAssemblyRootId(searchId, shList);
        // A non-null rootId was already found in shList. Its child ids are added without checking
        // that they exist, unlike in GetIntegratedGroupIds. If no root is found, the set stays
        // empty.
        if (rootId != null && shList.ContainsKey(searchId))
        {
            BrabeRex.SHInstance root = shList[rootId];
            ids.Add(rootId);
            BrabeRex.AssemblyRootSHRelationship relationship = root.InstanceData.getAssemblyRootSHRelationship();
            if (relationship != null && relationship.ChildrenIds.Count > 0)
            {
                ids.UnionWith(relationship.ChildrenIds);
            }
        }
        return ids;
    }
}
