/*
 * Stores values in a string-keyed tree of fixed depth, like a nested dictionary addressed by a key
 * path. AddValue and SearchValue need a path of exactly the set depth and work on the last node,
 * while SearchChildIndexes takes a shorter prefix and lists the keys of the next level. Both
 * lookups walk down from the root through the private SearchNode.
 */
using System;
using System.Collections.Generic;
using ObriLia;
namespace ObriLia {
	public class TreeDictionary
	{
		//树节点类型
		public class TreeNode {
			public String Key;                                   //当前节点的关键字
			public Object Value;                                 //当前节点的值    	
			public Dictionary<String,TreeNode> ChildDatas;       //子节点的集合		   
		};

		TreeNode m_rootNode;     // 根节点
		int m_indexDepth;        // 索引深度

		public TreeDictionary(int indexDepth)
		{
			m_indexDepth = indexDepth;
			m_rootNode = new TreeNode();
			// Only the root gets a Key; nodes added by AddValue leave Key null and are reached
			// through their parent's dictionary.
			m_rootNode.Key = "root";
		}
		
		public bool AddValue(List<String> keyIndexes , Object value)  // 添加
		{
			if(null == keyIndexes)
			{
				return false;
			}
			if (keyIndexes.Count != m_indexDepth ) 
			{
				return false;
			}

			// isNewAdd turns false as soon as any node on the path has to be created, and only
			// then is the value stored and true returned. With depth 2, adding [a,b]=1 returns
			// true and [a,c]=2 returns true, but [a,b]=3 finds every node and returns false,
			// leaving 1. Depth 0 with an empty list also returns false.
			var isNewAdd = true;
    	    TreeNode searchNode = m_rootNode;
		    for (var index = 0; index < keyIndexes.Count; ++index) 
		    {
			    var key = keyIndexes[index];

				if(null == searchNode.ChildDatas) 
				{
					searchNode.ChildDatas = new Dictionary<String, TreeNode>();
				}
			    
			    if(!searchNode.ChildDatas.ContainsKey(key)) 
			    {
				    TreeNode insertNode = new TreeNode();
				    searchNode.ChildDatas.Add(key, insertNode);
				    searchNode=insertNode;

				    isNewAdd = false;
			    }else
			    {
					searchNode = searchNode.ChildDatas[key];
			    }
		    }

		    if(!isNewAdd) 
		    {
			    searchNode.Value = value;
			    return true;
		    }


			return false;
		}

		
		public Object SearchValue(List<String> keyIndexes)  //查找
		{
			if(null == keyIndexes)
			{
				return null;
			}
			
			if(keyIndexes.Count != m_indexDepth ) 
			{
				return null;
			}
			
			TreeNode node = SearchNode(keyIndexes);
			if(null == node) 
			{
				return null;
			}
			
			// Null here means either that no such path exists or that a null value was stored.
			return node.Value ;
		}

		// 搜寻指定 IndexList 子节点
		public List<String> SearchChildIndexes(List<String> keyIndexes)   
		{
			if(null == keyIndexes)
			{
				return null;
			}
			// An empty list returns the first-level keys; a full-length path reaches a leaf with
			// no children and returns null.
			if(keyIndexes.Count > m_indexDepth ) 
			{
				return null;
			}

			TreeNode node = SearchNode(keyIndexes);
			if(null != node) 
			{
				Dictionary<String,TreeNode> childDatas = node.ChildDatas;
				if(null != childDatas) 
				{
					// This is a new list, so changing it does not change the tree.
					return new List<String>(childDatas.Keys);
				}
			}
			return null ;
		}

		private TreeNode SearchNode(List<String> keyIndexes) 
		{
			if(null == keyIndexes)
			{
				return null;
			}
			if(keyIndexes.Count  > m_indexDepth ) 
			{
				return null;
			}

			TreeNode searchNode = m_rootNode;
			for (int index = 0; index < keyIndexes.Count ; ++index) 
			{
				String key = keyIndexes[index];
				Dictionary<String,TreeNode> childDatas = searchNode.ChildDatas;
				if(null == childDatas) 
				{
					return null;
				}
				if(!childDatas.ContainsKey(key)) 
				{
					return null;
				}
				searchNode = searchNode.ChildDatas[key];
			}

			return searchNode ;
		}
	}
}
