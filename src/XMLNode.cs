/*
 * A Hashtable-based XML node read through '>'-separated paths. The typed getters all route through
 * GetObject and yield null when the found value has another type.
 */
using System;
using System.Collections;
using UnityEngine;

public class XMLNode : Hashtable
{
	public XMLNode()
    {

    }
    public XMLNodeList GetNodeList(string path)
    {
        return GetObject(path) as XMLNodeList;
    }

    public XMLNode GetNode(string path)
    {
        return GetObject(path) as XMLNode;
    }

    public string GetValue(string path)
    {
        return GetObject(path) as string;
    }

    /// <summary>
    /// Walks one segment at a time. A key whose value is an ArrayList makes the next segment an
    /// integer index into it. Any other value ends the walk and is returned at once, even if
    /// segments remain. Example: "items&gt;0&gt;name" takes the items list, picks element 0, then
    /// returns its name value.
    /// </summary>
    private object GetObject(string path)
    {
        string[] pathItems = path.Split('>');
        XMLNode node = this;
        XMLNodeList nodelist = null;
        bool isIndexNode = false;//下一段路径是否为XMLNodeList索引
        
        object tmp;
        for (int i = 0; i < pathItems.Length; i++)
        {
            if (isIndexNode)
            {
                //如果是索引结点
                node = (XMLNode)nodelist[int.Parse(pathItems[i])];
                tmp = node;
                isIndexNode = false;
            }
            else
            {
                tmp = node[pathItems[i]];
                if (tmp is ArrayList)
                {
                    nodelist = (XMLNodeList)(tmp as ArrayList);
                    isIndexNode = true;
                }
                else
                {
                    return tmp;
                }
            }
        }

        if (isIndexNode)
        {
            return nodelist;
        }
        return node;
    }
}
