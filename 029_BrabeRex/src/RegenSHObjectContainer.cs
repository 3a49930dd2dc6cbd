using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BrabeRex
{
    /// <summary>
    /// The block the wrapper keeps for its regeneration tree. It holds a handle to the managed
    /// tree: each parent support id with the ids of the supports that hang on it.
    /// </summary>
    public struct RegenSHObjectContainer
    {
        internal IntPtr TreeHandle;
    }

    /// <summary>
    /// Receiver of a support regeneration.
    /// </summary>
    public interface IRegenSHEvent
    {
        bool regenerateSH(RegenData data);
    }

    public delegate bool RegenSHDelegate(RegenData data);

    /// <summary>
    /// Allocation of the container block, and its construction in place.
    /// </summary>
    internal static unsafe class NativeModule
    {
        internal static void* New(ulong size)
        {
            IntPtr block = Marshal.AllocHGlobal((IntPtr)(long)size);
            for (ulong i = 0; i < size; i++)
                ((byte*)block)[i] = 0;
            return (void*)block;
        }

        internal static RegenSHObjectContainer* ConstructRegenSHObjectContainer(RegenSHObjectContainer* container)
        {
            container->TreeHandle = GCHandle.ToIntPtr(GCHandle.Alloc(new Dictionary<string, List<string>>()));
            return container;
        }

        internal static void Delete(void* block, ulong size)
        {
            Marshal.FreeHGlobal((IntPtr)block);
        }
    }

    public unsafe partial class RegenSHObjectContainerWrapper
    {
        ~RegenSHObjectContainerWrapper()
        {
            FinalizeNative();
        }

        /// <summary>
        /// Parent id to the ids of its children, for the supports being regenerated.
        /// </summary>
        private Dictionary<string, List<string>> Tree
        {
            get { return (Dictionary<string, List<string>>)GCHandle.FromIntPtr(m_pRegenObjectContainer->TreeHandle).Target; }
        }

        /// <summary>
        /// Builds the tree: every related support known in m_allSHIds becomes a child of each of its
        /// assembling parents.
        /// </summary>
        private void Initialize(bool regenSHSelf)
        {
            m_regenSHSelf = regenSHSelf;
            m_exceptIds = new HashSet<string>();
            Dictionary<string, List<string>> tree = Tree;
            tree.Clear();
            foreach (string id in m_relatedIds)
            {
                SHInstance instance;
                if (!m_allSHIds.TryGetValue(id, out instance))
                    continue;
                AssemblingSHRelationship relship = instance.InstanceData.getAssemblingRelationship();
                if (relship == null)
                    continue;
                foreach (string parentId in relship.ParentIds)
                {
                    List<string> children;
                    if (!tree.TryGetValue(parentId, out children))
                        tree[parentId] = children = new List<string>();
                    if (!children.Contains(id))
                        children.Add(id);
                }
            }
        }

        /// <summary>
        /// The supports that hang directly on searchId.
        /// </summary>
        public HashSet<string> SearchChildrenIds(string searchId)
        {
            List<string> children;
            if (searchId != null && Tree.TryGetValue(searchId, out children))
                return new HashSet<string>(children);
            return new HashSet<string>();
        }

        private void SearchTreeIds(List<string> searchRootIds, ref HashSet<string> treeIds)
        {
            List<string> ordered = new List<string>();
            SearchTreeIds(searchRootIds, ref ordered);
            treeIds.UnionWith(ordered);
        }

        /// <summary>
        /// Adds the descendants of the given roots, level by level, parents before children; the
        /// roots themselves and the excepted ids are left out, and each id comes once.
        /// </summary>
        private void SearchTreeIds(List<string> searchRootIds, ref List<string> treeIds)
        {
            Dictionary<string, List<string>> tree = Tree;
            HashSet<string> seen = new HashSet<string>(searchRootIds);
            Queue<string> queue = new Queue<string>(searchRootIds);
            while (queue.Count > 0)
            {
                List<string> children;
                string id = queue.Dequeue();
                if (id == null || !tree.TryGetValue(id, out children))
                    continue;
                foreach (string childId in children)
                {
                    if (m_exceptIds.Contains(childId) || !seen.Add(childId))
                        continue;
                    treeIds.Add(childId);
                    queue.Enqueue(childId);
                }
            }
        }

        private void FinalizeNative()
        {
            if (m_pRegenObjectContainer == null)
                return;
            GCHandle.FromIntPtr(m_pRegenObjectContainer->TreeHandle).Free();
            NativeModule.Delete(m_pRegenObjectContainer, 88ul);
            m_pRegenObjectContainer = null;
        }
    }
}
