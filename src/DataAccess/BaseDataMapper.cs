/*
 * Maps DataTable rows to typed objects: subclasses convert one row, and CreateFromTable applies
 * that to each row in table order.
 */
using System.Collections.Generic;
using System.Data;
using System;

namespace QuaneRen.MP2003.CommonUnits.DataAccess {
	public abstract class BaseDataMapper<T> {
		public abstract T CreateFromRow(DataRow row);
		protected BaseDataMapper() {
		}

		public IEnumerable<T> CreateFromTable(DataTable table) {
			if(table == null)
				throw new ArgumentNullException("table");

			// Sized to the row count up front; an empty table gives an empty list.
			List<T> ret = new List<T>(table.Rows.Count);
			foreach(DataRow row in table.Rows) {
				ret.Add(CreateFromRow(row));
			}

			return ret;
		}
	}
}
