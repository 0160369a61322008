/*
 * Keeps IPoolable objects on a stack, so Pop returns the most recently pushed one. Every operation
 * runs under one lock, and objects are told when they enter or leave the pool.
 */
using System;
using System.Collections.Generic;

public class ObjectPool<T> where T : IPoolable {

    private Stack<T> stack;
	private object locker = new object();

	public int Count {
		get{
			lock(locker){
				return stack.Count;
			}
		}
	}

	public ObjectPool()
	{
        stack = new Stack<T>();
    }
    public void Push(T obj)
    {
        lock(locker){
            if (obj == null)
                throw new ArgumentNullException("ObjectPool: " + typeof(object).ToString() + " obj must be not null");
            stack.Push(obj);
            obj.OnAddedToPool();
        }
	}
	public T Pop(){
		T ret;
		lock(locker){
		    // An empty pool returns default(T) instead of throwing.
		    if (stack.Count == 0)
		        return default(T);

		    ret = stack.Pop();
		    ret.OnRemovedFromPool();
		}
	    return ret;
	}

	public void Clear(){
		lock(locker){
			foreach(var item in stack){
				item.DestroyObject ();
			}
			stack.Clear ();
		}
	}
}
