// Stand-in for Mono.Data.Sqlite, the SQLite provider Unity ships: each call is handed on to
// Microsoft.Data.Sqlite. A reader holds its rows in memory, so it can be read after the command
// ends, even if another thread uses or closes the connection meanwhile.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public class SqliteException : DbException
    {
        public SqliteException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class SqliteParameter
    {
        public string ParameterName;
        public object Value;

        public SqliteParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }
    }

    public class SqliteConnection : IDisposable
    {
        internal readonly Ms.SqliteConnection Inner;

        public SqliteConnection(string connectionString)
        {
            Inner = new Ms.SqliteConnection(connectionString);
        }

        public void Open()
        {
            Inner.Open();
        }

        public void Close()
        {
            Inner.Close();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }

        public SqliteCommand CreateCommand()
        {
            return new SqliteCommand { Connection = this };
        }
    }

    public class SqliteCommand
    {
        public SqliteConnection Connection;
        public string CommandText;
        public readonly List<SqliteParameter> Parameters = new List<SqliteParameter>();

        public int ExecuteNonQuery()
        {
            try
            {
                using (var command = Build())
                {
                    return command.ExecuteNonQuery();
                }
            }
            catch (Ms.SqliteException e)
            {
                throw new SqliteException(e.Message, e);
            }
        }

        public SqliteDataReader ExecuteReader()
        {
            try
            {
                using (var command = Build())
                using (var reader = command.ExecuteReader())
                {
                    return new SqliteDataReader(reader);
                }
            }
            catch (Ms.SqliteException e)
            {
                throw new SqliteException(e.Message, e);
            }
        }

        private Ms.SqliteCommand Build()
        {
            var command = Connection.Inner.CreateCommand();
            command.CommandText = CommandText;
            foreach (var p in Parameters)
            {
                command.Parameters.AddWithValue(p.ParameterName, p.Value ?? DBNull.Value);
            }
            return command;
        }
    }

    public class SqliteDataReader
    {
        private readonly string[] _names;
        private readonly List<object[]> _rows = new List<object[]>();
        private int _row = -1;

        internal SqliteDataReader(Ms.SqliteDataReader reader)
        {
            _names = new string[reader.FieldCount];
            for (int i = 0; i < _names.Length; i++)
            {
                _names[i] = reader.GetName(i);
            }
            while (reader.Read())
            {
                var values = new object[_names.Length];
                reader.GetValues(values);
                _rows.Add(values);
            }
        }

        public int FieldCount
        {
            get { return _names.Length; }
        }

        public bool Read()
        {
            if (_row < _rows.Count)
            {
                _row++;
            }
            return _row < _rows.Count;
        }

        /// <summary>
        /// Close does nothing in this stub, and the buffered rows can still be read afterwards;
        /// Mono's reader releases its statement on Close, and reading it after that throws.
        /// </summary>
        public void Close()
        {
        }

        public object GetValue(int i)
        {
            return _rows[_row][i];
        }

        public bool IsDBNull(int i)
        {
            return GetValue(i) is DBNull;
        }

        public int GetInt32(int i)
        {
            return Convert.ToInt32(GetValue(i), CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(int i)
        {
            return Convert.ToInt64(GetValue(i), CultureInfo.InvariantCulture) != 0;
        }

        public string GetString(int i)
        {
            return Convert.ToString(GetValue(i), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The schema table here has only a ColumnName column, with one row per result column;
        /// Mono's version also fills columns such as the ordinal, data type and size.
        /// </summary>
        public DataTable GetSchemaTable()
        {
            var table = new DataTable();
            table.Columns.Add("ColumnName", typeof(string));
            foreach (var name in _names)
            {
                table.Rows.Add(name);
            }
            return table;
        }
    }
}
