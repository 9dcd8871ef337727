/*
 * Wraps a List to keep its elements unique, comparing them with Equals in a linear scan. Add logs
 * an error and ignores an element already present; Remove deletes the first match and returns its
 * former index, or logs and returns -1 when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class Set<T>
{
    List<T> _Array;

    public Set()
    {
        _Array = new List<T>();
    }

    public Set(int capacity)
    {
        _Array = new List<T>(capacity);
    }

    public void Add(T element)
    {
        for (int i = 0; i < _Array.Count; i++)
        {
            if (_Array[i].Equals(element))
            {
                Debug.LogError("Element already exists: " + element.ToString());
                return;
            }
        }

        _Array.Add(element);
    }

    public void RemoveAt(int index)
    {
        _Array.RemoveAt(index);
    }

    /// <summary>
    /// Returns the element at index and removes it; an out-of-range index throws from the List.
    /// </summary>
    public T ExtractAt(int index)
    {
        T result = _Array[index];
        _Array.RemoveAt(index);
        return result;
    }

    public int Remove(T element)
    {
        for (int i = 0; i < _Array.Count; i++)
        {
            if (_Array[i].Equals(element))
            {
                _Array.RemoveAt(i);
                return i;
            }
        }

        Debug.LogError("Element not found: " + element.ToString());
        return -1;
    }

    public void Clear()
    {
        _Array.Clear();
    }

    public int Count { get { return _Array.Count; } }
}
