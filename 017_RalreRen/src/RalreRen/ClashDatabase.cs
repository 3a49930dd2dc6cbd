/*
 * Holds the native clash-detection structures: an element container, a clash-pair container, and a
 * broad-phase object built over both, plus a managed clearance-analysis container. The constructor
 * creates them in that order because the broad phase is given pointers to the two containers, so
 * they must exist first. Dispose sends native cleanup to ReleaseNativeResources and suppresses
 * finalization.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using ZenvaTo;

namespace RalreRen
{
    public partial class ClashDatabase : IDisposable
    {
        /// <summary>
        /// c++ instance
        /// </summary>
        public unsafe ElementContainer* m_clashElementList;
        public unsafe ClashPairContainer* m_clashPairList;
        /// <summary>
        /// Built over m_clashElementList and m_clashPairList, so it refers to both containers.
        /// </summary>
        public unsafe BroadPhaseInterface* m_broadphaseInterface;
        public ClearanceAnalysisContainer m_clearanceAnalysisContainer;

        public unsafe ClashDatabase(Document doc)
        {
            // Each native object is allocated raw with Module1.@new and then constructed in that
            // block. If construction throws, the finally block frees the raw block with the same
            // byte count, so a half-built object is not kept. If the allocation returns null,
            // construction is skipped and the field stays null.
            if (m_clashElementList == null)
            {
                ElementContainer* elementMemory = (ElementContainer*)Module1.@new(24ul);
                ElementContainer* elementList = null;
                bool elementConstructed = false;
                try
                {
                    if (elementMemory != null)
                    {
                        elementList = Module1.ConstructElementContainer(elementMemory);
                    }
                    // Set only when the constructor call did not throw. A null block also reaches
                    // here, which leaves elementList null without freeing anything.
                    elementConstructed = true;
                }
                finally
                {
                    if (!elementConstructed)
                    {
                        Module1.delete(elementMemory, 24ul);
                    }
                }
                m_clashElementList = elementList;
            }

            if (m_clashPairList == null)
            {
                ClashPairContainer* pairMemory = (ClashPairContainer*)Module1.@new(24ul);
                ClashPairContainer* pairList = null;
                bool pairConstructed = false;
                try
                {
                    if (pairMemory != null)
                    {
                        pairList = Module1.ConstructClashPairContainer(pairMemory);
                    }
                    pairConstructed = true;
                }
                finally
                {
                    if (!pairConstructed)
                    {
                        Module1.delete(pairMemory, 24ul);
                    }
                }
                m_clashPairList = pairList;
            }

            if (m_broadphaseInterface == null)
            {
                BroadPhaseInterface* broadphaseMemory = (BroadPhaseInterface*)Module1.@new(152ul);
                BroadPhaseInterface* broadphase = null;
                bool broadphaseConstructed = false;
                try
                {
                    if (broadphaseMemory != null)
                    {
                        // Takes the two container pointers, which is why the element and pair
                        // containers are created before this block.
                        broadphase = Module1.ConstructBroadPhaseInterface(broadphaseMemory, m_clashElementList, m_clashPairList);
                    }
                    broadphaseConstructed = true;
                }
                finally
                {
                    if (!broadphaseConstructed)
                    {
                        Module1.delete(broadphaseMemory, 152ul);
                    }
                }
                m_broadphaseInterface = broadphase;
            }

            // Unlike the other three fields, this one is a managed object and needs no manual
            // allocation or freeing.
            if (m_clearanceAnalysisContainer == null)
            {
                m_clearanceAnalysisContainer = new ClearanceAnalysisContainer();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Native memory is released only on the disposing path. Dispose(false) does
                // nothing.
                ReleaseNativeResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already done the cleanup, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
    }
}
