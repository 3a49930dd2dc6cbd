/*
 * Turns a collection of tree filters into the list of serialisable filter entries. Each tree index
 * becomes a string, and each option becomes its name plus a "True" or "False" string. The nested
 * value dictionary becomes a tree of value nodes, built recursively. The clearance variant
 * forwards to the same conversion, so both settings classes write filters the same way.
 */
using System.Collections.Generic;

namespace RalreRen
{
    public partial class XMLTreeFilterAndConfig
    {
        /// <summary>
        /// The filters as the settings file keeps them: the tree name, its options by name, and the value
        /// tree; the reverse of ConvertToTreeFilterCollector.
        /// </summary>
        internal static List<XMLTreeFilter> ConvertToTreeFilterConfig(TreeFilterCollector treeFilterCollector)
        {
            List<XMLTreeFilter> list = new List<XMLTreeFilter>();
            if (treeFilterCollector == null || treeFilterCollector.m_allFilters == null)
            {
                // A null collector or a null filter map gives an empty list, never null.
                return list;
            }
            foreach (KeyValuePair<TreeIndex, TreeFilter> pair in treeFilterCollector.m_allFilters)
            {
                XMLTreeFilter xmlTreeFilter = new XMLTreeFilter();
                xmlTreeFilter.TreeIndex = pair.Key.ToString();
                xmlTreeFilter.OptionList = new List<XMLSetting>();
                // A filter without options still gets an empty OptionList.
                if (pair.Value.m_options != null)
                {
                    foreach (KeyValuePair<TreeOption, bool> option in pair.Value.m_options)
                    {
                        xmlTreeFilter.OptionList.Add(new XMLSetting(option.Key.ToString(), option.Value.ToString()));
                    }
                }
                // The root node has no value of its own; its children carry the dictionary keys.
                xmlTreeFilter.XMLValueRoot = ConvertToXMLFilterValueNode(null, pair.Value.m_valueRoot);
                list.Add(xmlTreeFilter);
            }
            return list;
        }

        private static XMLFilterValueNode ConvertToXMLFilterValueNode(string value, TreeFilterValueNode node)
        {
            XMLFilterValueNode xmlNode = new XMLFilterValueNode();
            xmlNode.NodeValue = value;
            xmlNode.ChildValueNodes = new List<XMLFilterValueNode>();
            // A null node, or one without children, still yields a node with an empty child list,
            // so leaves and a missing root look the same.
            if (node != null && node.m_childs != null)
            {
                foreach (KeyValuePair<string, TreeFilterValueNode> child in node.m_childs)
                {
                    xmlNode.ChildValueNodes.Add(ConvertToXMLFilterValueNode(child.Key, child.Value));
                }
            }
            return xmlNode;
        }
    }

    public partial class XMLTreeFilterAndConfig_Clearance
    {
        private static List<XMLTreeFilter> ConvertToTreeFilterConfig(TreeFilterCollector treeFilterCollector)
        {
            return XMLTreeFilterAndConfig.ConvertToTreeFilterConfig(treeFilterCollector);
        }
    }
}
