using System;
using System.Collections;
using System.Collections.Generic;

namespace QuaneRen.MP2003.CommonUnits.EntityBase {
	[Serializable]
	public class EntityCollectionBase<T> : IEntityCollectionBase<T>, IEnumerable<T>, IClonableTo<EntityCollectionBase<T>>, ICloneable, IEquatableByContent<EntityCollectionBase<T>>	where T : class, IClonableTo<T>, IEquatableByContent<T>
		{
		/// <summary>
		/// Список элементов коллекции
		/// </summary>
		protected List<T> items;

		/// <summary>
		/// Конструктор без параметров
		/// </summary>
		protected EntityCollectionBase() {
			this.items = new List<T>();
		}

		/// <summary>
		/// Конструктор коллекции с основным параметром - перечислимой коллекцией
		/// </summary>
		/// <param name="items">Переменная с перечислимыми значениями</param>
		public EntityCollectionBase(IEnumerable<T> items) {
			if (items == null) {
				throw new ArgumentNullException("items");
			}

			this.items = new List<T>(items);
		}

		#region ICollection Members
		/// <summary>
		/// Размер списка элементов
		/// </summary>
		public int Count {
			get { return items.Count; }
		}

		/// <summary>
		/// Элемент коллекции по индексу
		/// </summary>
		public T this[int index] {
			get { return items[index]; }
		}

		/// <summary>
		/// HashCode по содержимому списка
		/// </summary>
		/// <returns>HashCode</returns>
		protected int GetHashCodeByContent() {
			// ORs hash codes together, so bits only accumulate; with many items the result tends
			// toward all ones.
			int hashCode = 1;
			foreach (T item in items) {
				hashCode |= item.GetHashCode();
			}

			return hashCode;
		}
		#endregion

		#region IEnumerable Members

		/// <summary>
		/// GetEnumerator
		/// </summary>
		public virtual IEnumerator<T> GetEnumerator() {
			return items.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return items.GetEnumerator();
		}
		#endregion

		#region IClonableTo<EntityCollectionBase> Members
		/// <summary>
		/// IClonableTo.CloneTo
		/// </summary>
		/// <param name="target"></param>
		public virtual void CloneTo(EntityCollectionBase<T> target) {
			if (target == null) {
				throw new ArgumentNullException("target");
			}

			target.items.Clear();
			foreach (T item in this.items) {
				// Deep copy: each item is cloned, and the target's previous contents are dropped
				// first.
				target.items.Add((T)item.Clone());
			}
		}
		#endregion

		#region ICloneable Members
		/// <summary>
		/// ICloneable.Clone
		/// </summary>
		public virtual object Clone() {
			// Always builds the base type, so subclasses must override Clone to keep their own
			// type.
			EntityCollectionBase<T> copy = new EntityCollectionBase<T>();
			this.CloneTo(copy);

			return copy;
		}
		#endregion

		#region IEquatableByContent Members
		/// <summary>
		/// IEquatableByContent.EqualsByContent
		/// </summary>
		/// <param name="target"></param>
		public virtual bool EqualsByContent(EntityCollectionBase<T> target) {

			// Order is ignored and each target item matches once, so duplicates must be on both
			// sides; null items on this side never match.
			if (target.items.Count != this.items.Count)
				return false;

			List<T> unmatchedItems = new List<T>(target.items);
			foreach (T thisItem in this.items) {
				bool isSameFinded = false;
				for (int i = 0; i < unmatchedItems.Count; i++) {
					if (unmatchedItems[i] != null && unmatchedItems[i].EqualsByContent(thisItem)) {
						unmatchedItems.RemoveAt(i);
						isSameFinded = true;
						break;
					}
				}

				if (!isSameFinded)
					return false;
			}
			return true;
		}
		#endregion
	}
}
