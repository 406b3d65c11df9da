/*
 * Exception type for SQLite failures, carrying only a message.
 */
using System;

namespace DbAccess {
	
	public class SqliteException : Exception {
		public SqliteException(string message) : base(message) {
		}
	}
}
