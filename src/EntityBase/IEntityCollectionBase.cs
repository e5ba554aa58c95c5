/*
 * An enumerable set of entities with a count and a read-only indexer.
 */
using System.Collections.Generic;

namespace QuaneRen.MP2003.CommonUnits.EntityBase {
	public interface IEntityCollectionBase<T> : IEnumerable<T> {
		int Count { get; }

		T this[int index] { get; }
	}
}
