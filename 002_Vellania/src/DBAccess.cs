using System.Text;
using Mono.Data.Sqlite;

/// <summary>
/// The one SQLite connection that GameDB uses. Table and column names come from GameDB's own
/// constants; every value is bound as a parameter. A null value is stored as an empty string,
/// because GameDB reads its text columns with GetString, which throws on NULL.
/// </summary>
public class DBAccess
{
    private static DBAccess _instance;
    public static DBAccess instance
    {
        get { return _instance ?? (_instance = new DBAccess()); }
    }

    private SqliteConnection connection;
    private SqliteTransaction transaction;
    private string path;

    public bool isOpened
    {
        get { return connection != null; }
    }

    /// <summary>Opens the database file at path (not a connection string).</summary>
    public void OpenDB(string path)
    {
        this.path = path;
        connection = new SqliteConnection("Data Source=" + path);
        connection.Open();
    }

    /// <summary>Opens the last path again on a fresh connection.</summary>
    public void ReopenDB()
    {
        CloseSqlConnection();
        OpenDB(path);
    }

    public void CloseSqlConnection()
    {
        if (transaction != null)
        {
            transaction.Dispose();
            transaction = null;
        }
        if (connection != null)
        {
            connection.Close();
            connection.Dispose();
            connection = null;
        }
    }

    public void BeginTransaction()
    {
        transaction = connection.BeginTransaction();
    }

    public void EndTransaction()
    {
        if (transaction != null)
        {
            transaction.Commit();
            transaction.Dispose();
            transaction = null;
        }
    }

    /// <summary>Inserts the row, replacing the one with the same primary key.</summary>
    public void ReplaceInto(string table, string[] keys, string[] values)
    {
        var command = Command(string.Format("REPLACE INTO {0} ({1}) VALUES ({2})", table, string.Join(", ", keys), Parameters(values.Length)), values);
        command.ExecuteNonQuery();
        command.Dispose();
    }

    /// <summary>As ReplaceInto, inside the transaction begun by BeginTransaction.</summary>
    public void ReplaceIntoFormTransaction(string table, string[] keys, string[] values)
    {
        var command = Command(string.Format("REPLACE INTO {0} ({1}) VALUES ({2})", table, string.Join(", ", keys), Parameters(values.Length)), values);
        command.Transaction = transaction;
        command.ExecuteNonQuery();
        command.Dispose();
    }

    /// <summary>
    /// Writes the given columns of the row whose primary key (the first key) has the first value,
    /// adding the row first when it is missing; the row's other columns keep their values. Joins
    /// the transaction begun by BeginTransaction, if any.
    /// </summary>
    public void UpdateInto(string table, string[] keys, string[] values)
    {
        var insert = Command(string.Format("INSERT OR IGNORE INTO {0} ({1}) VALUES (@p0)", table, keys[0]), new[] { values[0] });
        insert.Transaction = transaction;
        insert.ExecuteNonQuery();
        insert.Dispose();
        var update = Command(string.Format("UPDATE {0} SET {1} WHERE {2} = @p0", table, Assignments(keys), keys[0]), values);
        update.Transaction = transaction;
        update.ExecuteNonQuery();
        update.Dispose();
    }

    /// <summary>Deletes the rows where every key equals its value.</summary>
    public void Delete(string table, string[] keys, string[] values)
    {
        var command = Command(string.Format("DELETE FROM {0} WHERE {1}", table, Conditions(keys, Equal(keys.Length))), values);
        command.ExecuteNonQuery();
        command.Dispose();
    }

    /// <summary>Rows where each column compares to its value with its operator ("=", "&gt;"...).</summary>
    public SqliteDataReader ReadTableWhere(string table, string[] columns, string[] operations, string[] values, string[] orderBy)
    {
        return Command(string.Format("SELECT * FROM {0} WHERE {1}{2}", table, Conditions(columns, operations), OrderBy(orderBy)), values).ExecuteReader();
    }

    public SqliteDataReader ReadFullTable(string table, string[] orderBy)
    {
        return Command(string.Format("SELECT * FROM {0}{1}", table, OrderBy(orderBy)), new string[0]).ExecuteReader();
    }

    /// <summary>Page pageIndex (from 1) of pageSize rows, in the given order.</summary>
    public SqliteDataReader ReadTablePage(string table, int pageIndex, int pageSize, string[] orderBy)
    {
        return ReadPage(table, string.Empty, OrderBy(orderBy), pageIndex, pageSize);
    }

    /// <summary>Page pageIndex (from 1) of the rows matching where (GameDB's own clause; "" = all).</summary>
    public SqliteDataReader ReadTablePage(string table, int pageIndex, int pageSize, string where)
    {
        return ReadPage(table, string.IsNullOrEmpty(where) ? string.Empty : " WHERE " + where, string.Empty, pageIndex, pageSize);
    }

    private SqliteDataReader ReadPage(string table, string where, string orderBy, int pageIndex, int pageSize)
    {
        var command = Command(string.Format("SELECT * FROM {0}{1}{2} LIMIT @limit OFFSET @offset", table, where, orderBy), new string[0]);
        command.Parameters.AddWithValue("@limit", pageSize);
        command.Parameters.AddWithValue("@offset", System.Math.Max(0, pageIndex - 1) * pageSize);
        return command.ExecuteReader();
    }

    private SqliteCommand Command(string sql, string[] values)
    {
        var command = connection.CreateCommand();
        command.CommandText = sql;
        for (int i = 0; i < values.Length; i++)
        {
            command.Parameters.AddWithValue("@p" + i, values[i] ?? string.Empty);
        }
        return command;
    }

    private static string Parameters(int count)
    {
        var builder = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            builder.Append(i > 0 ? ", @p" : "@p").Append(i);
        }
        return builder.ToString();
    }

    private static string Assignments(string[] keys)
    {
        var builder = new StringBuilder();
        for (int i = 1; i < keys.Length; i++)
        {
            builder.Append(i > 1 ? ", " : string.Empty).Append(keys[i]).Append(" = @p").Append(i);
        }
        return builder.ToString();
    }

    private static string[] Equal(int count)
    {
        var operations = new string[count];
        for (int i = 0; i < count; i++)
        {
            operations[i] = "=";
        }
        return operations;
    }

    private static string Conditions(string[] columns, string[] operations)
    {
        var builder = new StringBuilder();
        for (int i = 0; i < columns.Length; i++)
        {
            builder.Append(i > 0 ? " AND " : string.Empty).Append(columns[i]).Append(' ').Append(operations[i]).Append(" @p").Append(i);
        }
        return builder.ToString();
    }

    private static string OrderBy(string[] orderBy)
    {
        return orderBy == null || orderBy.Length == 0 ? string.Empty : " ORDER BY " + string.Join(", ", orderBy);
    }
}
