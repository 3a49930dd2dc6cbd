using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RalreRen {
    /// <summary>
    /// Builds a TreeEleNode hierarchy with one level per option, in the given option order.
    /// </summary>
    public class TreeCreator {

        public TreeCreator() {
        }

        /// <summary>
        /// Create tree for treeView by list of treeElement
        /// </summary>
        /// <param name="rootName">the root node's name for treeView</param>
        /// <param name="treeElements">the treeElements for creating tree</param>
        /// <param name="optionList">the tree node's option list</param>
        /// <param name="elementTree">output treTeleNode as root level for creating tree</param>
        /// <returns>Whether the created tree has child nodes</returns>
        public static bool GetElementTree(string rootName, List<TreeElement> treeElements, List<TreeOption> optionList, ref TreeEleNode elementTree) {
            if (null == treeElements || 0 == treeElements.Count) {
                return false;
            }

            elementTree = new TreeEleNode(rootName, rootName, TreeOption.Unknown);

            foreach (TreeElement treeEle in treeElements) {
                insertElementToTree(treeEle, optionList, elementTree);
            }

            return 0 < elementTree.ChildNodes.Count;
        }

        /// <summary>
        /// Insert the tree element in tree
        /// </summary>
        /// <param name="treeEle">Input tree element</param>
        /// <param name="optionList">the tree node's option list</param>
        /// <param name="elementTree">treTeleNode as root level for creating tree</param>
        private static void insertElementToTree(TreeElement treeEle, List<TreeOption> optionList, TreeEleNode elementTree) {
            // Null when the element lacks any listed option, so that element is left out of the
            // tree.
            List<TreeEleNode> treeNodes = TreeNodesByTreeEle(treeEle, optionList);
            TreeEleNode parentNode = null;
            if (null != treeNodes && null != elementTree) {
                bool isChecked = treeEle.m_isChecked;
                parentNode = elementTree;
                int count1 = treeNodes.Count;
                for (int i = 0; i < count1; i++) {
                    TreeEleNode childNode = treeNodes[i];
                    int count2 = 0;
                    TreeEleNode existNode = null;
                    // Finds a sibling with the same option and value to reuse, and counts siblings
                    // of that option with a smaller value for the insert index.
                    foreach (TreeEleNode node in parentNode.ChildNodes) {
                        int compRes = node.Value.CompareTo(childNode.Value);
                        if (node.Option == childNode.Option) {
                            if (0 == compRes) {
                                existNode = node;
                                break;
                            }
                            else if (0 > compRes) {
                                // With siblings kept sorted this gives an ordered insert; for
                                // example, siblings A and C with new B gives index 1.
                                count2 = count2 + 1;
                            }
                        }
                    }

                    if (null != existNode) {
                        parentNode = existNode;
                        // Only the leaf level takes the checked state, and an existing leaf is
                        // only ever set to checked, never cleared.
                        if (i == count1 - 1 && isChecked) {
                            existNode.IsChecked = isChecked;
                        }
                        continue;
                    }

                    if (i == count1 - 1) {
                        childNode.IsChecked = isChecked;
                    }

                    parentNode.ChildNodes.Insert(count2, childNode);
                    parentNode = childNode;
                }
            }
        }

        /// <summary>
        /// Get the tree node by the tree element
        /// </summary>
        /// <param name="treeEle">Input tree element</param>
        /// <param name="optionList">the tree node's option list</param>
        /// <returns>output list of tree node for each level</returns>
        private static List<TreeEleNode> TreeNodesByTreeEle(TreeElement treeEle, List<TreeOption> optionList) {
            if (null == treeEle) {
                return null;
            }

            List<TreeEleNode> treeNodes = new List<TreeEleNode>();
            OptionValue optionValue = null;
            bool isMissingOption = true;
            foreach (TreeOption option in optionList) {
                optionValue = null;
                // The flag becomes false as soon as one option is missing, and the whole path is
                // then dropped.
                if (treeEle.m_optionValueList.ContainsKey(option)) {
                    optionValue = treeEle.m_optionValueList[option];
                }
                else {
                    isMissingOption = false;
                }

                if (null != optionValue) {
                    TreeEleNode treeEleNode = new TreeEleNode(optionValue.m_value, optionValue.m_displayName, option);
                    treeEleNode.m_isSupportHangerType = treeEle.m_isSupportHangerType;
                    treeNodes.Add(treeEleNode);
                }
            }

            if (!isMissingOption) {
                return null;
            }

            return treeNodes;
        }
    }
}
