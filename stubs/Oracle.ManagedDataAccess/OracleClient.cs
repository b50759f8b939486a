// Stand-in for the Oracle client and database (Oracle.ManagedDataAccess.Client): the members that
// OracleTools calls, handing the work to PostgreSQL through Npgsql. The connection string is
// Npgsql's, such as Host=127.0.0.1;Port=54329;Username=postgres;Database=postgres.
using System;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnection : IDisposable
    {
        private readonly NpgsqlConnection _connection;

        public OracleConnection(string connectionString)
        {
            _connection = new NpgsqlConnection(connectionString);
        }

        public Task OpenAsync()
        {
            return _connection.OpenAsync();
        }

        public void Close()
        {
            _connection.Close();
        }

        public void Dispose()
        {
            _connection.Dispose();
        }

        public OracleCommand CreateCommand()
        {
            return new OracleCommand(_connection.CreateCommand());
        }
    }

    public sealed class OracleCommand : IDisposable
    {
        private readonly NpgsqlCommand _command;

        internal OracleCommand(NpgsqlCommand command)
        {
            _command = command;
            Parameters = new OracleParameterCollection(command.Parameters);
        }

        public string CommandText
        {
            get { return _command.CommandText; }
            set { _command.CommandText = value; }
        }

        /// <summary>
        /// With StoredProcedure, Npgsql CALLs the procedure with its parameters as named arguments.
        /// </summary>
        public CommandType CommandType
        {
            get { return _command.CommandType; }
            set { _command.CommandType = value; }
        }

        public OracleParameterCollection Parameters { get; }

        /// <summary>
        /// False, the default, binds the parameters by their position and ignores their names.
        /// </summary>
        public bool BindByName { get; set; }

        /// <summary>
        /// The reader holds the connection's cursor until it is disposed: a disposed command
        /// leaves it open, and PostgreSQL runs no other command on that connection meanwhile.
        /// </summary>
        public async Task<DbDataReader> ExecuteReaderAsync()
        {
            Bind();
            return await _command.ExecuteReaderAsync();
        }

        public Task<object> ExecuteScalarAsync()
        {
            Bind();
            return _command.ExecuteScalarAsync();
        }

        public Task<int> ExecuteNonQueryAsync()
        {
            Bind();
            return _command.ExecuteNonQueryAsync();
        }

        public void Dispose()
        {
            _command.Dispose();
        }

        private void Bind()
        {
            if (!BindByName)
            {
                foreach (NpgsqlParameter parameter in _command.Parameters)
                {
                    parameter.ParameterName = "";
                }
            }
        }
    }

    public sealed class OracleParameterCollection
    {
        private readonly NpgsqlParameterCollection _parameters;

        internal OracleParameterCollection(NpgsqlParameterCollection parameters)
        {
            _parameters = parameters;
        }

        /// <summary>
        /// The value goes to the server untyped, so that it converts the text to the declared type.
        /// </summary>
        public void Add(string name, object value)
        {
            _parameters.Add(new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = value });
        }
    }
}
