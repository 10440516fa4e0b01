/*
 * An observable collection that ignores duplicate inserts and clears by removing items one at a
 * time.
 */
using System.Collections.Generic;

namespace Entities
{
	public class FixupCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
	{
		protected override void ClearItems()
		{
			// Iterates over a copy, because removing items from the collection while enumerating
			// it would fail.
			new List<T>(this).ForEach(t => Remove(t));
		}

		protected override void InsertItem(int index, T item)
		{
			if (!Contains(item))
			{
				base.InsertItem(index, item);
			}
		}
	}
}
