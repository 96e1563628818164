// Stand-in for SqlAdmin, the database-administration wrapper (over SQL-DMO) that the private
// database pages use: connect to a server, look up databases and tables, create and drop a
// database, run a script in it. Works against MariaDB through MySqlConnector. The server name is
// "computer" or "computer\instance"; an instance here is the server's port. Like the COM wrapper,
// a failed Connect throws a COMException.
using System;
using System.Runtime.InteropServices;
using MySqlConnector;

namespace SqlAdmin
{
	public class SqlServer
	{
		private readonly string connStr;
		private MySqlConnection connection;
		private readonly DatabaseCollection databases;

		public SqlServer(string server, string user, string password)
		{
			MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
			string[] parts = server.Split('\\');
			builder.Server = parts[0];
			if (parts.Length > 1 && parts[1] != "")
			{
				builder.Port = Convert.ToUInt32(parts[1]);
			}
			builder.UserID = user;
			builder.Password = password;
			builder.ConnectionTimeout = 5;
			connStr = builder.ConnectionString;
			databases = new DatabaseCollection(this);
		}

		public void Connect()
		{
			try
			{
				Disconnect();
				connection = new MySqlConnection(connStr);
				connection.Open();
			}
			catch (Exception ex)
			{
				connection = null;
				throw new COMException(ex.Message);
			}
		}

		public void Disconnect()
		{
			if (connection != null)
			{
				connection.Dispose();
				connection = null;
			}
		}

		public DatabaseCollection Databases
		{
			get { return databases; }
		}

		/// <summary>Runs a script (several statements) in a database.</summary>
		public void Query(string sql, string database)
		{
			Connect();
			connection.ChangeDatabase(database);
			new MySqlCommand(sql.TrimStart('\uFEFF'), connection).ExecuteNonQuery();
		}

		internal object Scalar(string sql, string name)
		{
			if (connection == null)
			{
				Connect();
			}
			MySqlCommand command = new MySqlCommand(sql, connection);
			command.Parameters.AddWithValue("@name", name);
			return command.ExecuteScalar();
		}

		internal void Execute(string sql)
		{
			if (connection == null)
			{
				Connect();
			}
			new MySqlCommand(sql, connection).ExecuteNonQuery();
		}

		internal static string Quote(string name)
		{
			return "`" + name.Replace("`", "``") + "`";
		}
	}

	public class DatabaseCollection
	{
		private readonly SqlServer server;

		internal DatabaseCollection(SqlServer server)
		{
			this.server = server;
		}

		/// <summary>The database of this name, or null.</summary>
		public Database this[string name]
		{
			get
			{
				object found = server.Scalar("select schema_name from information_schema.schemata where schema_name = @name", name);
				return found == null ? null : new Database(server, (string)found);
			}
		}

		public void Add(string name)
		{
			server.Execute("create database " + SqlServer.Quote(name));
		}
	}

	public class Database
	{
		private readonly SqlServer server;
		private readonly string name;

		internal Database(SqlServer server, string name)
		{
			this.server = server;
			this.name = name;
		}

		public TableCollection Tables
		{
			get { return new TableCollection(server, name); }
		}

		public void Remove()
		{
			server.Execute("drop database " + SqlServer.Quote(name));
		}
	}

	public class TableCollection
	{
		private readonly SqlServer server;
		private readonly string database;

		internal TableCollection(SqlServer server, string database)
		{
			this.server = server;
			this.database = database;
		}

		/// <summary>The table of this name, or null.</summary>
		public Table this[string name]
		{
			get
			{
				object found = server.Scalar("select table_name from information_schema.tables where table_schema = '" + database.Replace("'", "''") + "' and table_name = @name", name);
				return found == null ? null : new Table((string)found);
			}
		}
	}

	public class Table
	{
		public readonly string Name;

		internal Table(string name)
		{
			Name = name;
		}
	}
}
