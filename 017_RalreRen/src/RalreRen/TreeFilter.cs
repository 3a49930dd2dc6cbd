/*
 * TreeFilter stores the allowed combinations of option values as paths in a tree of
 * TreeFilterValueNode keyed by value strings, with one level per checked option in m_options
 * enumeration order. AddIntoTreeFilter inserts a path, IsMeetTreeFilter walks one, and
 * GetValuesByTreeOption lists the keys found at one level. A null m_valueRoot means no filter, so
 * both add and test return true. The checked-option list is cached on first use, so later changes
 * to m_options are not seen by it.
 */
using System;
using System.Collections.Generic;

namespace RalreRen
{
	public class TreeFilterValueNode
	{
		/// <summary>
		/// The constructor leaves this null. AddIntoTreeFilter gives each node it creates an empty
		/// map, and the root's map must be set by the caller.
		/// </summary>
		public Dictionary<string, TreeFilterValueNode> m_childs;

		public TreeFilterValueNode()
		{
		}
	}

	public class TreeFilter
	{
		public TreeIndex m_treeIdx;
		public Dictionary<TreeOption, bool> m_options;
		public TreeFilterValueNode m_valueRoot;
		private List<TreeOption> m_checkedTreeOption;

		public TreeFilter()
		{
			m_checkedTreeOption = null;
		}

		/// <summary>
		/// level is the option's 1-based position among checked options. With Project, Discipline
		/// and Category checked, asking for Category gives level 3: the loop descends two levels to
		/// the Discipline nodes and returns the union of their child keys. The result is null when
		/// m_options is null or the option is not checked.
		/// </summary>
		public List<string> GetValuesByTreeOption(TreeOption treeOption)
		{
			if (m_options == null)
			{
				return null;
			}

			int level = 0;
			bool bIsFound = false;
			foreach (KeyValuePair<TreeOption, bool> option in m_options)
			{
				if (option.Value)
				{
					level++;
					if (option.Key == treeOption)
					{
						bIsFound = true;
						break;
					}
				}
			}

			if (!bIsFound)
			{
				return null;
			}

			List<TreeFilterValueNode> nodes = new List<TreeFilterValueNode>();
			nodes.Add(m_valueRoot);
			for (int i = 0; i < level - 1; i++)
			{
				List<TreeFilterValueNode> childNodes = new List<TreeFilterValueNode>();
				foreach (TreeFilterValueNode node in nodes)
				{
					childNodes.AddRange(node.m_childs.Values);
				}
				nodes = childNodes;
			}

			List<string> values = null;
			foreach (TreeFilterValueNode node in nodes)
			{
				// The first node's keys seed the list, and later nodes add only keys not already
				// present, so the result keeps first-seen order without duplicates.
				if (values == null)
				{
					values = new List<string>();
					values.AddRange(node.m_childs.Keys);
				}
				else if (node.m_childs != null && node.m_childs.Count != 0)
				{
					foreach (string key in node.m_childs.Keys)
					{
						if (!values.Contains(key))
						{
							values.Add(key);
						}
					}
				}
			}

			return values;
		}

		/// <summary>
		/// The list is built once from the checked entries of m_options and returned as the same
		/// instance afterwards.
		/// </summary>
		public List<TreeOption> GetCheckedTreeOption()
		{
			if (m_checkedTreeOption != null)
			{
				return m_checkedTreeOption;
			}

			m_checkedTreeOption = new List<TreeOption>();
			foreach (KeyValuePair<TreeOption, bool> option in m_options)
			{
				if (option.Value)
				{
					m_checkedTreeOption.Add(option.Key);
				}
			}

			return m_checkedTreeOption;
		}

		/// <summary>
		/// Only the last checked option may be missing from the element, and the shorter path is
		/// then tested as a prefix. For example, with [Project, Category] checked and only Project
		/// "P" set, the result is true if the root has a child "P". A missing earlier option gives
		/// false.
		/// </summary>
		public bool IsMeetTreeFilter(Dictionary<TreeOption, OptionValue> optionList)
		{
			if (m_valueRoot == null)
			{
				return true;
			}
			if (optionList == null)
			{
				return false;
			}

			List<TreeOption> checkedOptions = GetCheckedTreeOption();
			List<string> values = new List<string>();
			int valueCount = 0;
			for (int i = 0; i < checkedOptions.Count; i++)
			{
				TreeOption option = checkedOptions[i];
				if (optionList.ContainsKey(option))
				{
					values.Add(optionList[option].m_value);
					valueCount++;
				}
				else if (i != checkedOptions.Count - 1)
				{
					return false;
				}
			}

			TreeFilterValueNode node = m_valueRoot;
			for (int i = 0; i < valueCount; i++)
			{
				if (!node.m_childs.ContainsKey(values[i]))
				{
					return false;
				}
				node = node.m_childs[values[i]];
			}

			return true;
		}

		/// <summary>
		/// Unlike IsMeetTreeFilter, every checked option is required here. Missing nodes along the
		/// path are created with empty child maps, and an existing path is left as it is.
		/// </summary>
		public bool AddIntoTreeFilter(Dictionary<TreeOption, OptionValue> optionList)
		{
			if (m_valueRoot == null)
			{
				return true;
			}
			if (optionList == null)
			{
				return false;
			}

			List<TreeOption> checkedOptions = GetCheckedTreeOption();
			List<string> values = new List<string>();
			int valueCount = 0;
			for (int i = 0; i < checkedOptions.Count; i++)
			{
				TreeOption option = checkedOptions[i];
				if (!optionList.ContainsKey(option))
				{
					return false;
				}
				values.Add(optionList[option].m_value);
				valueCount++;
			}

			TreeFilterValueNode node = m_valueRoot;
			for (int i = 0; i < valueCount; i++)
			{
				if (!node.m_childs.ContainsKey(values[i]))
				{
					TreeFilterValueNode newNode = new TreeFilterValueNode();
					newNode.m_childs = new Dictionary<string, TreeFilterValueNode>();
					node.m_childs.Add(values[i], newNode);
				}
				node = node.m_childs[values[i]];
			}

			return true;
		}
	}

	public class TreeFilterCollector
	{
		/// <summary>
		/// Starts null, so the map must be assigned before it is used.
		/// </summary>
		public Dictionary<TreeIndex, TreeFilter> m_allFilters;

		public TreeFilterCollector()
		{
			m_allFilters = null;
		}
	}
}
