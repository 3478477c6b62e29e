// Stand-in for System.Data.OleDb, which Mono does not implement: only the members that
// src/ calls, each handed on to SQLite through Mono.Data.Sqlite.
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		internal readonly SqliteConnection sqlite;
		public OleDbConnection() : this("") {}
		/// <summary>
		/// The string goes to SQLite as it is, so it must be a SQLite one such as "Data
		/// Source=...", unlike OleDb, which expects a Provider string.
		/// </summary>
		public OleDbConnection(string connectionString) { sqlite = new SqliteConnection(connectionString); }
		public void Open() { sqlite.Open(); }
		public void Close() { sqlite.Close(); }
	}

	public class OleDbParameter
	{
		internal readonly object value;
		/// <summary>
		/// This stub drops the name, unlike OleDb, which keeps it as ParameterName.
		/// </summary>
		public OleDbParameter(string name, object value) { this.value = value; }
	}

	public class OleDbParameterCollection
	{
		internal readonly List<OleDbParameter> list = new List<OleDbParameter>();
		public OleDbParameter Add(OleDbParameter parameter) { list.Add(parameter); return parameter; }
	}

	public class OleDbCommand : IDisposable
	{
		private readonly string commandText;
		private SqliteCommand sqlite;
		public OleDbConnection Connection { get; set; }
		public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();
		public OleDbCommand(string cmdText) { commandText = cmdText; }

		// OLE DB binds each ? by position, so the parameters go on unnamed, in order.
		public OleDbDataReader ExecuteReader()
		{
			sqlite = new SqliteCommand(commandText, Connection.sqlite);
			foreach (OleDbParameter p in Parameters.list)
				sqlite.Parameters.Add(new SqliteParameter { Value = p.value });
			return new OleDbDataReader(sqlite.ExecuteReader());
		}

		public void Dispose() { if (sqlite != null) sqlite.Dispose(); }
	}

	public class OleDbDataReader
	{
		private readonly SqliteDataReader reader;
		internal OleDbDataReader(SqliteDataReader reader) { this.reader = reader; }
		public int FieldCount { get { return reader.FieldCount; } }
		public string GetName(int i) { return reader.GetName(i); }
		public Type GetFieldType(int i) { return reader.GetFieldType(i); }
		public bool Read() { return reader.Read(); }
		public object this[int i] { get { return reader[i]; } }
		public object this[string name] { get { return reader[name]; } }
		public void Close() { reader.Close(); }
	}
}
