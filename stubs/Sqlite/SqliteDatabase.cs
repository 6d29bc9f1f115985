// Stand-in for the Unity SQLite kit (SqliteDatabase, DataTable, DataRow), handing on to
// Microsoft.Data.Sqlite. A database that does not exist yet is made from StreamingAssets/optikus.sql.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class DataRow : Dictionary<string, object> { }

public class DataTable
{
    public List<DataRow> Rows = new List<DataRow>();
    public DataRow this[int row] => Rows[row];
}

public class SqliteDatabase
{
    readonly SqliteConnection connection;

    /// <summary>Opens persistentDataPath/dbName, making it from the schema when it is missing.</summary>
    public SqliteDatabase(string dbName)
    {
        string path = Path.Combine(Application.persistentDataPath, dbName);
        bool fresh = !File.Exists(path);
        Directory.CreateDirectory(Application.persistentDataPath);
        connection = new SqliteConnection("Data Source=" + path);
        connection.Open();
        if (fresh) ExecuteQuery(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "optikus.sql")));
    }

    /// <summary>Runs the statements and returns the rows of the last one; INTEGER reads as int, NULL as null.</summary>
    public DataTable ExecuteQuery(string query)
    {
        DataTable table = new DataTable();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = query;
        try
        {
            using SqliteDataReader reader = command.ExecuteReader();
            do
            {
                table.Rows.Clear();
                while (reader.Read())
                {
                    DataRow row = new DataRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        object v = reader.GetValue(i);
                        row[reader.GetName(i)] = v is DBNull ? null : v is long l ? (int)l : v;
                    }
                    table.Rows.Add(row);
                }
            } while (reader.NextResult());
        }
        catch (Microsoft.Data.Sqlite.SqliteException e)
        {
            throw new global::SqliteException(e.Message);
        }
        return table;
    }
}
