/*
 * Wraps a natively allocated regeneration container and answers tree queries over a map of outlet
 * ids to instances. The constructor keeps the caller's id map and related-id set, allocates and
 * constructs the native container, and then calls Initialize. The tree queries climb first-parent
 * links with SearchRootId and pass a starting list to SearchTreeIds, which fills the result
 * collection. Regeneration is forwarded to an assignable delegate. Dispose and Destruct both
 * release native state through FinalizeNative.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace BrabeRex
{
    /// <summary>
    /// 再生吹出口に必要なデータを含むコンテナーのラッパークラス
    /// </summary>
    public unsafe partial class RegenSHObjectContainerWrapper : IRegenSHEvent, IDisposable
    {
        /// <summary>
        /// 申し訳ない程度に小さかったので ネイティブ のコンテナーをそのままもつようにした
        /// T_T
        /// </summary>
        private RegenSHObjectContainer* m_pRegenObjectContainer;

        /// <summary>
        /// 再生中のすべての吹出口Id
        /// </summary>
        private Dictionary<string, SHInstance> m_allSHIds;

        /// <summary>
        /// 再生対象
        /// </summary>
        private HashSet<string> m_relatedIds;

        /// <summary>
        /// 再生時、除くもの
        /// </summary>
        private HashSet<string> m_exceptIds;

        /// <summary>
        /// 自分も再生させる
        /// </summary>
        private bool m_regenSHSelf;

        /// <summary>
        /// SH再生関数
        /// </summary>
        private RegenSHDelegate m_RegenSHDelegate;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegenSHObjectContainerWrapper(Dictionary<string, SHInstance> allSHIds, HashSet<string> allRelatedSHIds) : base()
        {
            // Both collections are kept by reference, so later changes the caller makes to them
            // show up in searches.
            m_allSHIds = allSHIds;
            m_relatedIds = allRelatedSHIds;
            
            m_pRegenObjectContainer = (RegenSHObjectContainer*)NativeModule.New(88ul);
            try
            {
                // If New returns null, the pointer stays null and construction is skipped.
                m_pRegenObjectContainer = m_pRegenObjectContainer != null
                    ? NativeModule.ConstructRegenSHObjectContainer(m_pRegenObjectContainer)
                    : null;
            }
            catch
            {
                // If construction throws, the raw block is freed with the same size it was
                // allocated with and the exception is rethrown, so Initialize never runs on a
                // half-built object.
                NativeModule.Delete(m_pRegenObjectContainer, 88ul);
                throw;
            }
            Initialize(false);
        }

        private void Destruct()
        {
            FinalizeNative();
        }

        /// <summary>
        /// 再生開始
        /// </summary>
        public virtual bool regenerateSH(RegenData data)
        {
            // Returns false when no delegate has been assigned; otherwise the delegate's result is
            // returned.
            if(m_RegenSHDelegate != null)
               return m_RegenSHDelegate(data);
            else
                return false;

        }

        /// <summary>
        /// 再生先頭吹出口検索
        /// </summary>
        public string SearchRootId(string searchId)
        {
            // An unknown id gives null. Only the first parent is followed: if C has parent B, B
            // has parent A, and A has no parents, the result is A. The climb also stops at an id
            // whose first parent is not in the map, and that id is returned.
            if(m_allSHIds.ContainsKey(searchId))
            {
                AssemblingSHRelationship relship = m_allSHIds[searchId].InstanceData.getAssemblingRelationship();
                //制約オブジェクトなかったとき
                if(relship != null && relship.ParentIds.Count > 0)
                {
                    //親先検索
                    if(m_allSHIds.ContainsKey(relship.ParentIds[0]))
                    {
                        return SearchRootId(relship.ParentIds[0]);
                    }
                    else
                    {
                        return searchId;
                    }
                }
                else
                {
                    return searchId;
                }
            }
            else
            {
                return null;
            }
            
        }

        /// <summary>
        /// 関連するツリーを含むIdをすべて取得する
        /// </summary>
        public HashSet<string> GetRegenTreeAllIds(string searchId)
        {
            HashSet<string> regenTreeAllIds = null;
            regenTreeAllIds = new HashSet<string>();

            //再生先頭想起口検索
            string searchRootId = SearchRootId(searchId);
            // When the id is unknown, the set is returned empty, never null.
            if(searchRootId != null)
            {
                regenTreeAllIds.Add(searchRootId);

                List<string> searchRootIds = new List<string>();
                searchRootIds.Add(searchRootId);
                SearchTreeIds(searchRootIds, ref regenTreeAllIds);
            }

            return regenTreeAllIds;
        }

        /// <summary>
        /// 吹出口の子ツリーをすべてもつIdを集める
        /// </summary>
        public HashSet<string> SearchDescendantIds(string searchId)
        {
            HashSet<string> regenTreeAllIds = null;
            regenTreeAllIds = new HashSet<string>();

            // Unlike GetRegenTreeAllIds, the walk starts at searchId itself, without first
            // climbing to the root or checking that the id is known.
            List<string> searchRootIds = new List<string>();
            searchRootIds.Add(searchId);
            SearchTreeIds(searchRootIds, ref regenTreeAllIds);

            return regenTreeAllIds;
        }

        public List<string> SearchAllIdsByOrder(string searchId)
        {
            List<string> regenTreeAllIds = null;
            regenTreeAllIds = new List<string>();

            List<string> searchRootIds = new List<string>();
            searchRootIds.Add(searchId);
            // Same walk as SearchDescendantIds, but a List keeps the order in which SearchTreeIds
            // appends the ids.
            SearchTreeIds(searchRootIds, ref regenTreeAllIds);

            return regenTreeAllIds;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Runs whether or not disposing is true, so both calling paths release the same native
            // state.
            FinalizeNative();
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to finalize this object after the explicit release.
            GC.SuppressFinalize(this);
        }
    }
}
