/*
 * MySQL/MariaDB connector of MySqlTool. Each DataBase subclass is a table named after the class,
 * with an ID key column and one column per public read-write property; the table is made when
 * first used. Values always travel as SQL parameters.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using MySqlConnector;
using UnityEngine;

public class TorvivioMySQL : MonoBehaviour
{
	/// <summary>
	/// Host name, or host:port.
	/// </summary>
	public string ServerAddress = "127.0.0.1";

	public string DatabaseName = string.Empty;

	public string UserName = string.Empty;

	public string ServerPassword = string.Empty;

	private static string _connectionString;

	/// <summary>
	/// Table of the last InsertEntries or ReadEntries, the one DeleteEntries deletes from.
	/// </summary>
	private Type _tableType;

	public static bool IsInitialized
	{
		get { return _connectionString != null; }
	}

	/// <summary>
	/// Readies the connectors; each call then talks to the server its connector's fields name at that time.
	/// </summary>
	public static void Initialize(string server, string database, string user, string password)
	{
		_connectionString = ConnectionString(server, database, user, password);
	}

	private static string ConnectionString(string server, string database, string user, string password)
	{
		MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
		int colon = server.LastIndexOf(':');
		if (colon > 0)
		{
			builder.Server = server.Substring(0, colon);
			builder.Port = uint.Parse(server.Substring(colon + 1));
		}
		else
		{
			builder.Server = server;
		}
		builder.Database = database;
		builder.UserID = user;
		builder.Password = password;
		return builder.ConnectionString;
	}

	/// <summary>
	/// update false inserts the items as new rows; update true writes them over the rows with
	/// their IDs. All items or none are written; returns whether they were.
	/// </summary>
	public bool InsertEntries<T>(List<T> items, Type type, bool update) where T : DataBase
	{
		_tableType = type;
		PropertyInfo[] columns = Columns(type);
		StringBuilder sql = new StringBuilder();
		if (update)
		{
			sql.Append("UPDATE `").Append(type.Name).Append("` SET ");
			for (int i = 1; i < columns.Length; i++)
			{
				sql.Append(i > 1 ? ", `" : "`").Append(columns[i].Name).Append("` = @p").Append(i);
			}
			sql.Append(" WHERE `ID` = @p0");
		}
		else
		{
			sql.Append("INSERT INTO `").Append(type.Name).Append("` (");
			for (int i = 0; i < columns.Length; i++)
			{
				sql.Append(i > 0 ? ", `" : "`").Append(columns[i].Name).Append('`');
			}
			sql.Append(") VALUES (");
			for (int i = 0; i < columns.Length; i++)
			{
				sql.Append(i > 0 ? ", @p" : "@p").Append(i);
			}
			sql.Append(')');
		}
		try
		{
			using (MySqlConnection connection = Open(type))
			using (MySqlTransaction transaction = connection.BeginTransaction())
			{
				foreach (T item in items)
				{
					using (MySqlCommand command = new MySqlCommand(sql.ToString(), connection, transaction))
					{
						for (int i = 0; i < columns.Length; i++)
						{
							command.Parameters.AddWithValue("@p" + i, columns[i].GetValue(item, null));
						}
						command.ExecuteNonQuery();
					}
				}
				transaction.Commit();
			}
			return true;
		}
		catch (MySqlException e)
		{
			Debux.LogError("TorvivioMySQL: " + e.Message);
			return false;
		}
	}

	/// <summary>
	/// Appends every row of the table of type to target, each as a new instance of type.
	/// </summary>
	public void ReadEntries<T>(List<T> target, Type type) where T : DataBase
	{
		_tableType = type;
		PropertyInfo[] columns = Columns(type);
		try
		{
			using (MySqlConnection connection = Open(type))
			using (MySqlCommand command = new MySqlCommand("SELECT * FROM `" + type.Name + "`", connection))
			using (MySqlDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					T item = (T)ScriptableObject.CreateInstance(type);
					foreach (PropertyInfo column in columns)
					{
						int ordinal = reader.GetOrdinal(column.Name);
						if (!reader.IsDBNull(ordinal))
						{
							column.SetValue(item, Convert.ChangeType(reader.GetValue(ordinal), column.PropertyType), null);
						}
					}
					target.Add(item);
				}
			}
		}
		catch (MySqlException e)
		{
			Debux.LogError("TorvivioMySQL: " + e.Message);
		}
	}

	/// <summary>
	/// Deletes the rows with these IDs from the table last inserted into or read.
	/// </summary>
	public void DeleteEntries(List<string> ids)
	{
		if (_tableType == null || ids.Count == 0)
		{
			return;
		}
		StringBuilder sql = new StringBuilder("DELETE FROM `").Append(_tableType.Name).Append("` WHERE `ID` IN (");
		for (int i = 0; i < ids.Count; i++)
		{
			sql.Append(i > 0 ? ", @p" : "@p").Append(i);
		}
		sql.Append(')');
		try
		{
			using (MySqlConnection connection = Open(_tableType))
			using (MySqlCommand command = new MySqlCommand(sql.ToString(), connection))
			{
				for (int i = 0; i < ids.Count; i++)
				{
					command.Parameters.AddWithValue("@p" + i, ids[i]);
				}
				command.ExecuteNonQuery();
			}
		}
		catch (MySqlException e)
		{
			Debux.LogError("TorvivioMySQL: " + e.Message);
		}
	}

	/// <summary>
	/// A new instance of type holding the values of source.
	/// </summary>
	public static T Clone<T>(T source, Type type) where T : DataBase
	{
		T target = (T)ScriptableObject.CreateInstance(type);
		Clone(source, target);
		return target;
	}

	/// <summary>
	/// Copies every column value, the ID included, from source into target.
	/// </summary>
	public static void Clone<T>(T source, T target) where T : DataBase
	{
		foreach (PropertyInfo column in Columns(source.GetType()))
		{
			object value = column.GetValue(source, null);
			byte[] bytes = value as byte[];
			column.SetValue(target, bytes != null ? bytes.Clone() : value, null);
		}
	}

	/// <summary>
	/// The public read-write properties that DataBase and its subclasses declare, ID first.
	/// </summary>
	private static PropertyInfo[] Columns(Type type)
	{
		List<PropertyInfo> columns = new List<PropertyInfo>();
		foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
		{
			if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
				&& typeof(DataBase).IsAssignableFrom(property.DeclaringType))
			{
				if (property.Name == "ID")
				{
					columns.Insert(0, property);
				}
				else
				{
					columns.Add(property);
				}
			}
		}
		return columns.ToArray();
	}

	/// <summary>
	/// An open connection, after making the table of type if it is missing.
	/// </summary>
	private MySqlConnection Open(Type type)
	{
		if (!IsInitialized)
		{
			throw new InvalidOperationException("TorvivioMySQL.Initialize has not been called.");
		}
		MySqlConnection connection = new MySqlConnection(ConnectionString(ServerAddress, DatabaseName, UserName, ServerPassword));
		connection.Open();
		StringBuilder sql = new StringBuilder("CREATE TABLE IF NOT EXISTS `").Append(type.Name).Append("` (");
		foreach (PropertyInfo column in Columns(type))
		{
			sql.Append('`').Append(column.Name).Append("` ").Append(ColumnType(column.PropertyType));
			sql.Append(column.Name == "ID" ? " NOT NULL PRIMARY KEY, " : ", ");
		}
		sql.Length -= 2;
		sql.Append(')');
		using (MySqlCommand command = new MySqlCommand(sql.ToString(), connection))
		{
			command.ExecuteNonQuery();
		}
		return connection;
	}

	private static string ColumnType(Type type)
	{
		if (type == typeof(int))
		{
			return "INT";
		}
		if (type == typeof(long))
		{
			return "BIGINT";
		}
		if (type == typeof(float))
		{
			return "FLOAT";
		}
		if (type == typeof(double))
		{
			return "DOUBLE";
		}
		if (type == typeof(bool))
		{
			return "BOOLEAN";
		}
		if (type == typeof(byte[]))
		{
			return "LONGBLOB";
		}
		return "VARCHAR(255)";
	}
}
