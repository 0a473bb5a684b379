/*
 * A dictionary that keeps its values in an order: insertion order until Sort reorders them.
 * ForEach and Values walk the values as they stood when the walk began, skipping values removed
 * during the walk, so the visited objects may add and remove objects as they go.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Rentanix.GameSDK.Util
{
	/// <summary>
	/// 順序付きの辞書です。
	/// </summary>
	public class LinkedDictionary<TKey, TValue>
	{
		private Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> nodes =
			new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
		private LinkedList<KeyValuePair<TKey, TValue>> list = new LinkedList<KeyValuePair<TKey, TValue>>();

		/// <summary>
		/// 値を設定します。新しいキーは最後に加わり、既存のキーは順序を保ちます。
		/// </summary>
		public TValue this[TKey key]
		{
			set
			{
				LinkedListNode<KeyValuePair<TKey, TValue>> node;
				if (nodes.TryGetValue(key, out node))
					node.Value = new KeyValuePair<TKey, TValue>(key, value);
				else
					nodes[key] = list.AddLast(new KeyValuePair<TKey, TValue>(key, value));
			}
		}

		public bool Remove(TKey key)
		{
			LinkedListNode<KeyValuePair<TKey, TValue>> node;
			if (!nodes.TryGetValue(key, out node)) return false;
			nodes.Remove(key);
			list.Remove(node);
			return true;
		}

		private LinkedListNode<KeyValuePair<TKey, TValue>>[] Snapshot()
		{
			LinkedListNode<KeyValuePair<TKey, TValue>>[] snapshot = new LinkedListNode<KeyValuePair<TKey, TValue>>[list.Count];
			int i = 0;
			for (var node = list.First; node != null; node = node.Next) snapshot[i++] = node;
			return snapshot;
		}

		public void ForEach(Action<TValue> action)
		{
			foreach (var node in Snapshot())
			{
				if (node.List != null) action(node.Value.Value);
			}
		}

		/// <summary>
		/// 値の順序を並べ替えます。等しい値は今の順序を保ちます。
		/// </summary>
		public void Sort(Comparison<TValue> comparison)
		{
			List<KeyValuePair<TKey, TValue>> sorted = new List<KeyValuePair<TKey, TValue>>(list);
			int[] order = new int[sorted.Count];
			for (int i = 0; i < order.Length; i++) order[i] = i;
			Array.Sort(order, (a, b) =>
			{
				int c = comparison(sorted[a].Value, sorted[b].Value);
				return c != 0 ? c : a - b;
			});
			list.Clear();
			foreach (int i in order) nodes[sorted[i].Key] = list.AddLast(sorted[i]);
		}

		public ValueWalker Values
		{
			get { return new ValueWalker(Snapshot()); }
		}

		/// <summary>
		/// 値を順にたどります。foreach でも MoveNext/Current でも使えます。
		/// </summary>
		public class ValueWalker : IEnumerator<TValue>
		{
			private LinkedListNode<KeyValuePair<TKey, TValue>>[] nodes;
			private int index = -1;

			internal ValueWalker(LinkedListNode<KeyValuePair<TKey, TValue>>[] nodes)
			{
				this.nodes = nodes;
			}

			public ValueWalker GetEnumerator()
			{
				return this;
			}

			public bool MoveNext()
			{
				while (++index < nodes.Length)
				{
					if (nodes[index].List != null) return true;
				}
				return false;
			}

			public TValue Current
			{
				get { return nodes[index].Value.Value; }
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			public void Reset()
			{
				index = -1;
			}

			public void Dispose()
			{
			}
		}
	}
}
