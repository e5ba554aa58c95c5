/*
 * Gathers created, changed and deleted entities from two sources: items registered through the Add
 * methods, and items in a live collection whose State matches. Each query merges both sources at
 * the moment it is called, so state changes in the collection show up without registering the item
 * again. SetActualState drops only the registrations and leaves the states of the entities in the
 * collection unchanged.
 */
using System.Collections.Generic;
using System;

namespace QuaneRen.MP2003.CommonUnits.EntityBase {
	public class ChangeBench<T> where T : EntityBaseObject {
		/// <summary>
		/// Held by reference, not copied, so items added to or removed from the caller's collection
		/// are seen by later queries.
		/// </summary>
		private ICollection<T> items;
		private List<T> createdItems = new List<T>();
		private List<T> changedItems = new List<T>();
		private List<T> deletedItems = new List<T>();

		public ChangeBench(ICollection<T> items) {
			SetItems(items);
		}

		public bool HasChanges {
			get { return HasChangedItems || HasCreatedItems || HasDeletedItems; }
		}
		public bool HasCreatedItems {
			get {
				if (createdItems.Count > 0)
					return true;
				foreach (T item in this.items) {
					if (item.State == EntityState.Created)
						return true;
				}
				return false;
			}
		}
		public bool HasChangedItems {
			get {
				if (changedItems.Count > 0)
					return true;
				foreach (T item in this.items) {
					if (item.State == EntityState.Changed)
						return true;
				}
				return false;
			}
		}
		public bool HasDeletedItems {
			get {
				if (deletedItems.Count > 0)
					return true;
				foreach (T item in this.items) {
					if (item.State == EntityState.Deleted)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Builds a new list on each call, with registered items first and then matching collection
		/// items. Nothing is de-duplicated, so an item that is both registered and in the
		/// collection appears twice.
		/// </summary>
		public ICollection<T> CreatedItems {
			get {
				List<T> result = new List<T>();
				result.AddRange(createdItems);
				foreach (T item in this.items) {
					if (item.State == EntityState.Created)
						result.Add(item);
				}
				return result;
			}
		}
		public ICollection<T> ChangedItems {
			get {
				List<T> result = new List<T>();
				result.AddRange(changedItems);
				foreach (T item in this.items) {
					if (item.State == EntityState.Changed)
						result.Add(item);
				}
				return result;
			}
		}
		public ICollection<T> DeletedItems {
			get {
				List<T> result = new List<T>();
				result.AddRange(deletedItems);
				foreach (T item in this.items) {
					if (item.State == EntityState.Deleted)
						result.Add(item);
				}
				return result;
			}
		}

		public void SetActualState() {
			createdItems.Clear();
			changedItems.Clear();
			deletedItems.Clear();
		}

		public void SetItems(ICollection<T> items) {
			if (items == null)
				throw new ArgumentNullException("items");
			this.items = items;
		}

		/// <summary>
		/// EntityBaseObject.SetState keeps Created when asked for Changed. An entity created and
		/// then edited therefore still reads as Created, so AddChangedItem would reject it and it
		/// belongs here.
		/// </summary>
		public void AddCreatedItem(T item) {
			if (item.State != EntityState.Created)
				throw new ArgumentException("Item should has EntityState.Created state!");
			createdItems.Add(item);
		}
		public void AddChangedItem(T item) {
			if (item.State != EntityState.Changed)
				throw new ArgumentException("Item should has EntityState.Changed state!");
			changedItems.Add(item);
		}
		public void AddDeletedItem(T item) {
			if (item.State != EntityState.Deleted)
				throw new ArgumentException("Item should has EntityState.Deleted state!");
			deletedItems.Add(item);
		}
		/// <summary>
		/// Uses List.Remove, so matching is by Equals and only the first match is dropped. It
		/// throws when the item was never registered.
		/// </summary>
		public void RemoveFromCreatedItems(T item) {
			if (!createdItems.Remove(item))
				throw new ArgumentOutOfRangeException("item", "Item doesn't find in collection of created items!");
		}
	}
}
