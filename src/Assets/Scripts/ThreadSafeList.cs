/*
 * Wraps a private List<T> so that each member runs its single list operation inside one shared
 * lock. A single call is atomic, but a sequence such as reading Count and then indexing is not.
 * The wrapped list's own exceptions, for example on a bad index, still reach the caller.
 */
using System.Collections.Generic;

public class ThreadSafeList<T>
{
	private List<T> list;
	private readonly object syncLock = new object();
	public ThreadSafeList()
	{
		list = new List<T>();
	}
	public T this[int key] {
		get {
			lock (syncLock) {
				return list[key];
			}
		}
		set {
			lock (syncLock) {
				list[key] = value;
			}
		}
	}
	public int Count 
	{
		get {
			lock (syncLock) {
				return list.Count;
			}
		}
	}
	public void Add(T val)
	{
		lock (syncLock) {
			list.Add(val);
		}
	}
	public void Insert(int index, T val)
	{
		lock (syncLock) {
			list.Insert (index, val);
		}
	}
	public void Remove(T item)
	{
		lock (syncLock) {
			list.Remove(item);
		}
	}
	public void RemoveAt(int index)
	{
		lock (syncLock) {
			list.RemoveAt(index);
		}
	}
	public void RemoveRange(int start, int count)
	{
		lock (syncLock) {
			list.RemoveRange(start, count);
		}
	}
	public void Clear()
	{
		lock (syncLock) {
			list.Clear();
		}
	}
}
