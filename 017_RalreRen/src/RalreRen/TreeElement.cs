/*
 * TreeElement stores one OptionValue per TreeOption level for an element and joins the stored
 * values into a type code. OptionValue pairs the value used in codes and filters with its display
 * text. TreeEleNode is a tree node with a value, a display name, a parent link and child nodes.
 */
using System;
using System.Collections.Generic;

namespace RalreRen
{
	public class OptionValue
	{
		public string m_value;
		public string m_displayName;

		public OptionValue(string value, string displayName)
		{
			m_value = value;
			m_displayName = displayName;
		}

		public OptionValue()
		{
		}
	}

	public class TreeElement
	{
		public Dictionary<TreeOption, OptionValue> m_optionValueList;
		public bool m_isChecked;
		public bool m_isSupportHangerType;

		public TreeElement()
		{
			m_isChecked = false;
			m_isSupportHangerType = false;
			m_optionValueList = new Dictionary<TreeOption, OptionValue>();
		}

		/// <summary>
		/// Builds the code in the fixed Project, Discipline, Category, Family, Type order.
		/// </summary>
		public string GetCompleteTypeCode()
		{
			List<TreeOption> treeOptions = new List<TreeOption>();
			treeOptions.Add(TreeOption.Project);
			treeOptions.Add(TreeOption.Discipline);
			treeOptions.Add(TreeOption.Category);
			treeOptions.Add(TreeOption.Family);
			treeOptions.Add(TreeOption.Type);
			return GetTypeCode(treeOptions);
		}

		/// <summary>
		/// Concatenates m_value in list order and skips options this element lacks. A null or empty
		/// list gives null. With [Project, Discipline] and only Project set to "P1", the result is
		/// "P1"; with neither set, the result is null. If all options are present with empty
		/// values, the result is "" rather than null, because null is returned only when some
		/// option is missing.
		/// </summary>
		public string GetTypeCode(List<TreeOption> TreeOptions)
		{
			if (TreeOptions == null || TreeOptions.Count == 0)
			{
				return null;
			}

			string typeCode = null;
			bool bIsAllFound = true;
			foreach (TreeOption option in TreeOptions)
			{
				if (m_optionValueList.ContainsKey(option))
				{
					typeCode = string.Concat(typeCode, m_optionValueList[option].m_value);
				}
				else
				{
					bIsAllFound = false;
				}
			}

			if (string.IsNullOrWhiteSpace(typeCode) && !bIsAllFound)
			{
				return null;
			}

			return typeCode;
		}
	}

	public class TreeEleNode
	{
		public TreeOption Option;
		public string Value;
		public string DisplayName;
		public bool IsChecked;
		public bool m_isSupportHangerType;
		public TreeEleNode ParentNode;
		public List<TreeEleNode> ChildNodes;

		/// <summary>
		/// IsChecked and ParentNode keep their defaults of false and null, and linking to a parent
		/// is left to the caller.
		/// </summary>
		public TreeEleNode(string value, string displayName, TreeOption option)
		{
			Option = option;
			Value = value;
			DisplayName = displayName;
			ChildNodes = new List<TreeEleNode>();
			m_isSupportHangerType = false;
		}
	}
}
