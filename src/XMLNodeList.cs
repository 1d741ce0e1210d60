/*
 * An ArrayList of XMLNode items that can be used as a stack, with the last item as top.
 */
using System.Collections;
using UnityEngine;

public class XMLNodeList : ArrayList
{
    public XMLNodeList()
    {
    }

    /// <summary>
    /// 进栈…以作为堆栈使用
    /// </summary>
    /// <param name="item"></param>
    /// <returns>进栈后堆栈长度</returns>
    public int Push(XMLNode item)
    {
        Add(item);
        return this.Count;
    }

    /// <summary>
    /// 出栈，以作为堆栈使用，返回出栈的对象
    /// </summary>
    /// <returns></returns>
    public XMLNode Pop()
    {
        XMLNode o = null;
        // Indexing at Count - 1 throws when the list is empty.
        o = (XMLNode)this[this.Count - 1];
        Remove(o);
        return o;
    }
}
