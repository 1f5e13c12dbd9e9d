using System.Collections.Generic;
using UnityEngine;

namespace SolmeLin.Pool
{
	/// <summary>
	/// Keeps clones of a prefab for reuse. Obtain hands out an active clone; Free deactivates it
	/// and takes it out of its parent, so a parent's childCount only counts clones in use.
	/// </summary>
	public class Pool<T> where T : Component
	{
		private readonly T _prefab;
		private readonly bool _canGrow;
		private readonly int _initialCount;
		private readonly List<T> _free = new List<T>();
		private readonly List<T> _used = new List<T>();

		/// <param name="prefab">Object cloned with Instantiate.</param>
		/// <param name="count">Clones made at once.</param>
		/// <param name="canGrow">Whether Obtain may make more clones when none is free.</param>
		public Pool(T prefab, int count, bool canGrow)
		{
			_prefab = prefab;
			_initialCount = count;
			_canGrow = canGrow;

			for (int i = 0; i < count; i++)
			{
				T item = Create();
				if (item == null)
				{
					break;
				}
				Free(item);
			}
		}

		/// <summary>
		/// Returns an active clone, or null when none is free and the pool may not grow.
		/// </summary>
		public T Obtain()
		{
			T item = null;
			while (item == null && _free.Count > 0)
			{
				// Clones destroyed with their scene or parent compare equal to null and are dropped.
				item = _free[_free.Count - 1];
				_free.RemoveAt(_free.Count - 1);
			}

			if (item == null)
			{
				_used.RemoveAll(x => x == null);
				if (!_canGrow && _used.Count >= _initialCount)
				{
					return null;
				}
				item = Create();
				if (item == null)
				{
					return null;
				}
			}

			_used.Add(item);
			item.gameObject.SetActive(true);
			return item;
		}

		/// <summary>
		/// Deactivates the item, detaches it from its parent and keeps it for the next Obtain.
		/// </summary>
		public void Free(T item)
		{
			if (item == null)
			{
				return;
			}
			_used.Remove(item);
			item.gameObject.SetActive(false);
			item.transform.SetParent(null);
			if (!_free.Contains(item))
			{
				_free.Add(item);
			}
		}

		/// <summary>
		/// Frees every item handed out.
		/// </summary>
		public void FreeAll()
		{
			T[] used = _used.ToArray();
			for (int i = 0; i < used.Length; i++)
			{
				Free(used[i]);
			}
			_used.Clear();
		}

		private T Create()
		{
			if (_prefab == null)
			{
				return null;
			}
			T item = Object.Instantiate(_prefab);
			IPoolable<T> poolable = item as IPoolable<T>;
			if (poolable != null)
			{
				poolable.pool = this;
			}
			return item;
		}
	}
}
