/*
 * Holds query results as an ordered list of column names plus rows, each row mapping column names
 * to values.
 */
using System;
using System.Collections.Generic;

namespace DbAccess {
	public class DataTable {
		public DataTable() {
			Columns = new List<string>();
			Rows = new List<DataRow>();
		}

		public List<string> Columns { get; set; }
		public List<DataRow> Rows { get; set; }

		public DataRow this [int row] {
			get {
				return this.Rows[row];
			}
		}

		/// <summary>
		/// Pairs values with Columns by position, so values[0] goes under Columns[0]; a length
		/// mismatch throws before any row is added.
		/// </summary>
		public void AddRow(Object[] values) {
			if (values.Length != Columns.Count) {
				throw new IndexOutOfRangeException("The number of values in the row must match the number of column");
			}

			DataRow row = new DataRow();
			for (int i = 0; i < values.Length; i++) {
				row[Columns[i]] = values[i];
			}
			Rows.Add(row);
		}
	}
}
