// Stand-in for the Jet OLE DB provider (Access .mdb), which runs only on Windows: Mono's OleDbConnection is not implemented.
// Compiled into the exe only off Windows, with just the members Form1 calls; here GestGare.mdb is an SQLite file, read through Mono.Data.Sqlite.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		internal SqliteConnection sqlite;

		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			this.sqlite = new SqliteConnection("Data Source=" + builder["Data Source"].ToString().Replace('\\', '/'));
		}

		public void Close()
		{
			this.sqlite.Close();
		}
	}

	public class OleDbCommand
	{
		public OleDbConnection Connection { get; set; }

		public CommandType CommandType { get; set; }

		public string CommandText { get; set; }
	}

	public class OleDbDataAdapter
	{
		public OleDbCommand SelectCommand { get; set; }

		public int Fill(DataSet dataSet, string srcTable)
		{
			SqliteCommand command = new SqliteCommand(this.SelectCommand.CommandText, this.SelectCommand.Connection.sqlite);
			command.CommandType = this.SelectCommand.CommandType;
			return new SqliteDataAdapter(command).Fill(dataSet, srcTable);
		}
	}
}
