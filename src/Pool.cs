/*
 * Holds a fixed set of T components in a linked list and hands them out through getAvailable. Each
 * handed-out element moves to the end of the list, so the front holds the least recently
 * handed-out element. Elements come from cloning a prefab under a parent, or from adding T to new
 * child objects or to the parent itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pool<T> where T : Component, IPoolable {
	private LinkedList<T> pooledElements;
	private string name;
	private bool reuseActiveElements;
	
	public delegate void Init(T _element);
	
	public Pool(int _maxElements, GameObject _prefabToClone, Transform _parent, string _name, bool _reuseActiveElements)
	{
		name = _name;
		reuseActiveElements = _reuseActiveElements;
		pooledElements = new LinkedList<T>();
		for (int i= 0; i < _maxElements; i++) 
		{
			GameObject clonedElem = Object.Instantiate(_prefabToClone, Vector3.zero, Quaternion.identity) as GameObject;
			clonedElem.transform.parent = _parent;
			T clonedElemComponent= clonedElem.GetComponent<T>();
			pooledElements.AddLast(clonedElemComponent);
		}
	}
	
	public Pool(int _maxElements, GameObject _parent, bool createAsSeparateGameObjects, string _name, bool _reuseActiveElements)
	{
		name = _name;
		reuseActiveElements = _reuseActiveElements;
		pooledElements = new LinkedList<T>();
		for (int i= 0; i < _maxElements; i++) 
		{
		    GameObject obj;
            if (createAsSeparateGameObjects) 
			{
                obj = new GameObject(typeof(T) + " " + i);
				obj.transform.parent = _parent.transform;
            }
			else 
			{
                // Without separate objects, all components are added to the same parent object.
                obj = _parent;
            }
			
			T clonedElemComponent= obj.AddComponent(typeof(T)) as T;
			pooledElements.AddLast(clonedElemComponent);
		}
	}
	
	public string Name {
		get { return name; }
	}
	
	public int Count
	{
		get { return pooledElements.Count; }
    }
	
	public T this[int i]
	{
		get {
			
			// Walks the list in its current order, which changes after each getAvailable. An index
			// out of range returns null.
			int index = 0;
			foreach (T poolable in pooledElements) 
			{
				if (index == i) 
				{
					return poolable;
				}
				index++;
            }

			return null;
		}
	}
	
	public void  Initialize(Pool<T>.Init _initMethod)
	{
		foreach (T poolable in pooledElements) 
		{
			// Calls the callback on every element in the current list order.
			_initMethod(poolable);
		}
	}
	
	public T getAvailable()
	{
		T returns = null;
		
		foreach (T poolable in pooledElements) 
		{
			if (poolable.IsAvailable()) 
			{
				returns = poolable;
				break;
			}
		}
		
		// When nothing is available and reuse is enabled, the front element is returned even if it
		// is in use; otherwise the result is null. For example, with A, B and C all locked, A is
		// returned and the order becomes B, C, A.
		if (reuseActiveElements && returns == null) 
		{
			returns = pooledElements.First.Value;
		}
		
		if (returns != null) 
		{
			pooledElements.Remove(returns);
			pooledElements.AddLast(returns);
		}
		
		return returns;
	}
}
