/*
 * Wraps a T value for ObjectPool; all three pool callbacks do nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DefaultPoolable<T> : IPoolable{
    public T data;

    public void OnAddedToPool(){

    }

    public void OnRemovedFromPool(){
        
    }

    public void DestroyObject(){
        
    }
}
