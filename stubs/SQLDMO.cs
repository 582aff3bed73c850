// Stand-in for SQL-DMO, SQL Server's management objects (a COM library on Windows), with only the
// members that frmSearch calls. It reads the connected server's catalog through System.Data.SqlClient.
using System.Collections;
using System.Data.SqlClient;

namespace SQLDMO
{
	public class SQLServer2
	{
		private string connectionString;
		private SqlConnection connection;
		public bool LoginSecure;

		public void Connect(string serverName, string login, string password)
		{
			connectionString = "Data Source=" + serverName + ";" + (LoginSecure ? "Integrated Security=SSPI" : "User Id=" + login + ";Password=" + password) + ";";
			connection = new SqlConnection(connectionString);
			connection.Open();
		}

		public void Close()
		{
			connection.Close();
		}

		public Databases Databases
		{
			get { return new Databases(connectionString); }
		}
	}

	public class SQLServer2Class : SQLServer2
	{
	}

	public class Databases
	{
		private string connectionString;

		public Databases(string serverConnectionString)
		{
			connectionString = serverConnectionString;
		}

		public Database2 Item(string name, string owner)
		{
			return new Database2(connectionString + "Initial Catalog=" + name + ";");
		}
	}

	/// <summary>
	/// StoredProcedures, Views and Tables are the database's objects of one sysobjects xtype.
	/// </summary>
	public class Database2
	{
		private string connectionString;

		public Database2(string databaseConnectionString)
		{
			connectionString = databaseConnectionString;
		}

		public DBObjects StoredProcedures { get { return new DBObjects(this, "P"); } }
		public DBObjects Views { get { return new DBObjects(this, "V"); } }
		public DBObjects Tables { get { return new DBObjects(this, "U"); } }

		/// <summary>
		/// Runs a catalog query with @name and @xtype, and gives each row's values.
		/// </summary>
		internal ArrayList Query(string query, string name, string xtype)
		{
			ArrayList rows = new ArrayList();
			using (SqlConnection connection = new SqlConnection(connectionString))
			{
				connection.Open();
				SqlCommand command = new SqlCommand(query, connection);
				command.Parameters.AddWithValue("@name", name);
				command.Parameters.AddWithValue("@xtype", xtype);
				SqlDataReader reader = command.ExecuteReader();
				while (reader.Read())
				{
					object[] values = new object[reader.FieldCount];
					reader.GetValues(values);
					rows.Add(values);
				}
				reader.Close();
			}
			return rows;
		}
	}

	public class DBObjects
	{
		private Database2 database;
		private string xtype;

		public DBObjects(Database2 owner, string objectXtype)
		{
			database = owner;
			xtype = objectXtype;
		}

		public DBObject Item(string name, string owner)
		{
			return new DBObject(database, name, xtype);
		}
	}

	public class DBObject
	{
		private Database2 database;
		private string name;
		private string xtype;

		public DBObject(Database2 owner, string objectName, string objectXtype)
		{
			database = owner;
			name = objectName;
			xtype = objectXtype;
		}

		/// <summary>
		/// The object's syscomments rows in colid order
		/// </summary>
		public string Text
		{
			get
			{
				string text = "";
				foreach (object[] row in database.Query("SELECT c.text FROM syscomments c INNER JOIN sysobjects o ON c.id = o.id WHERE o.name = @name AND o.xtype = @xtype ORDER BY c.colid", name, xtype))
				{
					text = text + row[0];
				}
				return text;
			}
		}

		/// <summary>
		/// The table's syscolumns rows in colid order, with the type's name from systypes
		/// </summary>
		public Columns Columns
		{
			get
			{
				Columns columns = new Columns();
				foreach (object[] row in database.Query("SELECT c.name, t.name, c.length FROM syscolumns c INNER JOIN sysobjects o ON c.id = o.id INNER JOIN systypes t ON c.xtype = t.xtype WHERE o.name = @name AND o.xtype = @xtype ORDER BY c.colid", name, xtype))
				{
					columns.Add(new Column((string)row[0], (string)row[1], System.Convert.ToInt32(row[2])));
				}
				return columns;
			}
		}
	}

	public class Columns : CollectionBase
	{
		public void Add(Column column)
		{
			List.Add(column);
		}
	}

	public class Column
	{
		public string Name;
		public string Datatype;
		public int Length;

		public Column(string name, string datatype, int length)
		{
			Name = name;
			Datatype = datatype;
			Length = length;
		}
	}
}
