using System;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace DbAccess {

	/// <summary>
	/// Opens a database file under StreamingAssets read-only; each query gives a DataTable with
	/// INTEGER as int, REAL as double, TEXT as string and NULL as null.
	/// </summary>
	public class SqliteDatabase {
		private string connectionString;

		public SqliteDatabase(string dbName) {
			connectionString = new SqliteConnectionStringBuilder {
				DataSource = Path.Combine(Application.streamingAssetsPath, dbName),
				Mode = SqliteOpenMode.ReadOnly
			}.ToString();
		}

		public DataTable ExecuteQuery(string query) {
			try {
				using (SqliteConnection connection = new SqliteConnection(connectionString)) {
					connection.Open();
					using (SqliteCommand command = connection.CreateCommand()) {
						command.CommandText = query;
						using (SqliteDataReader reader = command.ExecuteReader()) {
							DataTable table = new DataTable();
							for (int i = 0; i < reader.FieldCount; i++) {
								table.Columns.Add(reader.GetName(i));
							}
							while (reader.Read()) {
								object[] values = new object[reader.FieldCount];
								for (int i = 0; i < values.Length; i++) {
									object value = reader.GetValue(i);
									values[i] = value is DBNull ? null : value is long ? (object)(int)(long)value : value;
								}
								table.AddRow(values);
							}
							return table;
						}
					}
				}
			} catch (Microsoft.Data.Sqlite.SqliteException e) {
				throw new SqliteException(e.Message);
			}
		}
	}
}
