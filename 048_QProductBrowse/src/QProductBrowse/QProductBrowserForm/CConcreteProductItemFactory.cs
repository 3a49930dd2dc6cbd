/*
 * Turns a product search result into tree navigation items and hands each one to a push callback
 * supplied by the caller. A database entry of a categorizable part class whose node category is
 * Generic or Standard is not pushed itself. Instead, its sub-nodes are fetched through the
 * searcher bound to the current thread, and each is pushed as its own node. Every other entry is
 * pushed as a single node.
 */
using System;
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// IProductItemFactory Implementierung welche aus CProductSearchItem ensprechende Navigationselemente in der TreeView erstellt.
    /// </summary>
    class CConcreteProductItemFactory : IProductItemFactory
    {
#region IProductItemFactory Member
        /// <seealso cref="IProductItemFactory.createProductBrowseItem(partClassId,CProductSearchItem,Action{IProductBrowseItem})"/>
        public void createProductBrowseItem(partClassId pcId, CProductSearchItem psi, Action<IProductBrowseItem> pushAction)
        {
            if( psi == null ) throw new System.ArgumentNullException("psi");
            if( pushAction == null ) throw new System.ArgumentNullException("pushAction");

            bool nodeIsDatabase = psi.isDatabase();
            
            var productTreeNode = new CProductTreeNode(psi, nodeIsDatabase);
            if( CProductItemUtils.isCategorizablePartClass(pcId) && nodeIsDatabase )
            {
                if( productTreeNode.category == NodeCategory.Generic ||
                    productTreeNode.category == NodeCategory.Standard )
                {
                    CProductSearchItem[] subItems = {};
                    CProductSearchItem item = productTreeNode.productItem;

                    // Sub-node lookup uses the searcher tied to the calling thread, and
                    // getSubNodesOf fills subItems by ref. If the result is empty, nothing is
                    // pushed for this entry.
                    CProductSearch pSearcher = CThreadManager.instance.productSearcherByThread(System.Threading.Thread.CurrentThread);
                    pSearcher.getSubNodesOf(ref item, ref subItems);

                    foreach( CProductSearchItem subItem in subItems )
                    {
                        var leaf = new CProductTreeNode(subItem, true);
                        pushAction(leaf);
                    }
                    // Returning here keeps the category node itself out of the tree, so only its
                    // children were pushed.
                    return;
                }
            }

            pushAction(productTreeNode);
        }

        /// <seealso cref="IProductItemFactory.createProductListItem(CProductSearchItem)"/>
        public IProductListItem createProductListItem(CProductSearchItem psi)
        {
            return new CProductListItem(psi);
        }
#endregion
    }
}
