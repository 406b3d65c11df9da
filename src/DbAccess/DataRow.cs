/*
 * Dictionary keyed by column name whose indexer returns null for an absent column and adds the
 * column on first assignment.
 */
using System.Collections.Generic;

namespace DbAccess {
	public class DataRow : Dictionary<string,object> {
		
		public new object this[string column] { 
			get {

				if (ContainsKey(column)) {
					return base[column];
				} else {
					return null;
				}
			}

			set {
				if (ContainsKey(column))
					base[column] = value;
				else 
					Add(column,value);
			}
		}

	}
}
