/*
 * Recycles HitNode objects. Make pops or creates a node and resets it; Free lowers its use count
 * and pushes it back at zero or below. Both work under a lock on the stack.
 */
using System.Collections.Generic;

//命中对象池
public class HitNodePool
{
	private static HitNodePool _shared = null;
	protected Stack<HitNode> pool = new Stack<HitNode>();

	public static HitNodePool shared
	{
		get
		{
			if (_shared == null)
			{
				_shared = new HitNodePool();
			}
			return _shared;
		}
	}

	public HitNode Make()
	{
		lock (pool)
		{
			HitNode node = pool.Count > 0 ? pool.Pop() : new HitNode();
			node.Reset();
			return node;
		}
	}

	//引用数减一, 为0时回收
	public bool Free(HitNode node)
	{
		lock (pool)
		{
			node.useCout--;
			if (node.useCout > 0)
			{
				return false;
			}
			pool.Push(node);
			return true;
		}
	}
}
