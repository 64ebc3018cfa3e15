/*
 * Runs SQL Server stored procedures and text commands against one connection string. That string
 * is either passed in directly or picked from a tenant's data by database type. The tenant
 * constructors read configured suffixes and choose one of the tenant's connection strings. After
 * that, each execute method opens its own SqlConnection from ConnectionString, builds a command
 * through GetCommand, attaches the caller's parameters, and then disposes the connection or hands
 * it off. GetParameter and GetParameterOut build the parameters callers pass in. GetDataReader
 * alone leaves the connection open and ties its lifetime to the returned reader.
 */
using eForms.Model.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace eForms.Data.Common
{
    public class DBHelper
    {
        /// <summary>
        /// Read by each execute method at call time, so setting it affects only later calls.
        /// </summary>
        public string ConnectionString { get; set; }
        /// <summary>
        /// Several names share one numeric value, so the constructor's comparisons match any alias.
        /// For example, PP has the value of eInspectionPlus (4) and selects
        /// eInspectionPlusConnString, while MSSQLDB equals ERP (0).
        /// </summary>
        public enum DatabaseType
        {
            ERP = 0,
            local,
            eservicetech,
            eservicejob,
            eInspectionPlus,
            eLogistics,
            nLog,
            // Names the callers use for the databases above.
            Local = local, LocalDB = local, LocalDatabase = local, LocalDbServer = local, Master = local, MASTER = local,
            Common = local, Character = local, SQL = local, SQLSERVER = local, SqlServer = local, SQLServer = local,
            MsSql = local, PostgreSql = local, PRIMARY_DB = local, OB = local,
            MSSQLDB = ERP, SQLDB = ERP, ERPDB = ERP, ERPDatabase = ERP, PostgreSQL = ERP, oracle = ERP,
            LocalTransaction = eInspectionPlus, PP = eInspectionPlus,
            EServices = eservicetech,
            RentalE2ETransaction = eLogistics,
            DRASAVEL = eservicejob
        }

        /// <summary>
        /// Leaves ConnectionString null, so set it before calling any execute method.
        /// </summary>
        public DBHelper()
        {
        }

        public DBHelper(string connectionString)
        {
            this.ConnectionString = connectionString;
        }

        /// <summary>
        /// The tenant's eForms database.
        /// </summary>
        public DBHelper(TenantData tenant) : this(tenant, DatabaseType.local)
        {
        }

        /// <summary>
        /// Takes the tenant data as the JSON text that ITenantHelper.GetTenantData returns.
        /// </summary>
        public DBHelper(string tenantData, DatabaseType type) : this(JsonConvert.DeserializeObject<TenantData>(tenantData), type)
        {
        }

        /// <summary>
        /// Builds a LocalRepository for the tenant code and reads the suffix entries before the
        /// type is examined, so these lookups run for every type. A null tenant fails at
        /// tenant.TenantCode with a NullReferenceException.
        /// </summary>
        public DBHelper(TenantData tenant, DatabaseType type)
        {
            ConnectionSetting conSetting = new ConnectionSetting();
            Local.LocalRepository objRep = new Local.LocalRepository(conSetting.SetContext(tenant.TenantCode));

            var eFormsSuffix = objRep.GetAppConfigDetails("eFormSuffix", tenant.TenantCode);
            var eServiceTechSuffix = objRep.GetAppConfigDetails("eServiceTechSuffix", tenant.TenantCode);
            var eInspPlusSuffix = objRep.GetAppConfigDetails("eInspPlusSuffix", tenant.TenantCode);
            var eLogisticsSuffix = objRep.GetAppConfigDetails("eLogisticsSuffix", tenant.TenantCode);


            // Branches compare enum values, not names. Local, its aliases and any value not
            // matched below fall through to the final else and use eFormsConnString.
            if (type == DatabaseType.ERP)
            {
                this.ConnectionString = tenant.ERPConnString;
                ERP.DBProperty objERP = new ERP.DBProperty(tenant.ExtendDbOwner, tenant.ExtendDbProvider,  eFormsSuffix.Value);
            }
            else if (type == DatabaseType.eservicejob)
            {
                this.ConnectionString = tenant.eServiceJobConnString;
                Local.DBPropertyLocal objEservicejob = new Local.DBPropertyLocal(tenant.LocalDbOwner, tenant.LocalDbProvider, eFormsSuffix.Value, eInspPlusSuffix.Value, eServiceTechSuffix.Value);
            }
            else if (type == DatabaseType.eInspectionPlus)
            {
                this.ConnectionString = tenant.eInspectionPlusConnString;
                Local.DBPropertyLocal objEservicejob = new Local.DBPropertyLocal(tenant.LocalDbOwner, tenant.LocalDbProvider, eFormsSuffix.Value, eInspPlusSuffix.Value, eServiceTechSuffix.Value);
            }
            else if (type == DatabaseType.nLog)
            {
                this.ConnectionString = tenant.eFormsNLogConnString;
                Local.DBPropertyLocal objNLog = new Local.DBPropertyLocal(tenant.LocalDbOwner, tenant.LocalDbProvider, eFormsSuffix.Value, eInspPlusSuffix.Value, eServiceTechSuffix.Value);

            }
            else if (type == DatabaseType.eservicetech)
            {
                this.ConnectionString = tenant.eServiceTechConnString;
                Local.DBPropertyLocal objEserviceTech = new Local.DBPropertyLocal(tenant.LocalDbOwner, tenant.LocalDbProvider, eFormsSuffix.Value, eInspPlusSuffix.Value, eServiceTechSuffix.Value);
            }
            else if (type == DatabaseType.eLogistics)
            {
                this.ConnectionString = tenant.eServiceTechConnString;
                Local.DBPropertyLocal objEserviceTech = new Local.DBPropertyLocal(tenant.LocalDbOwner, tenant.LocalDbProvider, eFormsSuffix.Value, eInspPlusSuffix.Value, eServiceTechSuffix.Value);
            }
            else
            {
                this.ConnectionString = tenant.eFormsConnString;
                Local.DBPropertyLocal objLocal = new Local.DBPropertyLocal(tenant.LocalDbOwner, tenant.LocalDbProvider, eFormsSuffix.Value, eInspPlusSuffix.Value, eServiceTechSuffix.Value);
            }
        }

        /// <summary>
        /// Returns a new, already opened connection that the caller owns and must close or dispose.
        /// An empty or invalid ConnectionString makes Open throw here.
        /// </summary>
        private SqlConnection GetConnection()
        {
            SqlConnection oConnection = new SqlConnection(this.ConnectionString);

            if (oConnection.State != ConnectionState.Open)
            {
                oConnection.Open();
            }
            return oConnection;
        }

        /// <summary>
        /// Expects a SqlConnection, because the as cast turns any other DbConnection into null and
        /// leaves the command without a connection.
        /// </summary>
        public DbCommand GetCommand(DbConnection connection, string commandText, CommandType commandType)
        {
            var command = new SqlCommand(commandText, connection as SqlConnection)
            {
                CommandType = commandType
            };

            return command;
        }

        /// <summary>
        /// Maps a C# null to DBNull.Value so the procedure receives SQL NULL instead of treating
        /// the parameter as not supplied.
        /// </summary>
        public SqlParameter GetParameter(string parameter, object value)
        {
            return new SqlParameter(parameter, value != null ? value : DBNull.Value)
            {
                Direction = ParameterDirection.Input
            };
        }

        /// <summary>
        /// Size -1 makes the string types unbounded (MAX), which string parameters that return a
        /// value need; other types keep the size SqlClient infers. Direction defaults to
        /// InputOutput, and after the command runs, the returned value appears in param.Value.
        /// </summary>
        public SqlParameter GetParameterOut(string parameter, SqlDbType type, object value = null, ParameterDirection parameterDirection = ParameterDirection.InputOutput)
        {
            SqlParameter param = new SqlParameter(parameter, type);

            switch (type)
            {
                case SqlDbType.NVarChar:
                case SqlDbType.VarChar:
                case SqlDbType.NText:
                case SqlDbType.Text:
                    param.Size = -1;
                    break;
            }

            param.Direction = parameterDirection;

            if (value != null)
            {
                param.Value = value;
            }
            else
            {
                param.Value = DBNull.Value;
            }
            return param;
        }

        /// <summary>
        /// Returns the row count SQL Server reports, which is -1 when the procedure sets NOCOUNT
        /// ON; the initial -1 is not returned on failure because the exception is rethrown. Each
        /// parameter must be a SqlParameter. They stay attached to this command, so the same
        /// objects cannot be added to another command later.
        /// </summary>
        public Int32 ExecuteNonQuery(string procedureName, List<DbParameter> parameters, CommandType commandType = CommandType.StoredProcedure)
        {
            int result = -1;
            try
            {
                // The using block closes the connection even when execution throws.
                using (SqlConnection connection = this.GetConnection())
                {
                    SqlCommand oCommand = (SqlCommand)this.GetCommand(connection, procedureName, commandType);

                    if (parameters != null && parameters.Count > 0)
                    {
                        oCommand.Parameters.AddRange(parameters.ToArray());
                    }

                    result = oCommand.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Always runs a stored procedure and returns the first column of the first row. The result
        /// is null when no row comes back and DBNull.Value when that cell is NULL.
        /// </summary>
        public object ExecuteScalar(string procedureName, List<DbParameter> parameters)
        {
            object result = null;
            try
            {
                using (DbConnection connection = this.GetConnection())
                {
                    DbCommand oCommand = this.GetCommand(connection, procedureName, CommandType.StoredProcedure);

                    if (parameters != null && parameters.Count > 0)
                    {
                        oCommand.Parameters.AddRange(parameters.ToArray());
                    }

                    result = oCommand.ExecuteScalar();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// The caller must dispose the returned reader, and CommandBehavior.CloseConnection then
        /// closes the connection. Closing it here would make the reader unusable.
        /// </summary>
        public DbDataReader GetDataReader(string procedureName, List<DbParameter> parameters = null, CommandType commandType = CommandType.StoredProcedure)
        {
            DbDataReader reader;
            DbConnection connection = null;
            try
            {
                connection = this.GetConnection();
                DbCommand oCommand = this.GetCommand(connection, procedureName, commandType);

                if (parameters != null && parameters.Count > 0)
                {
                    oCommand.Parameters.AddRange(parameters.ToArray());
                }

                reader = oCommand.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
                // The connection is closed here only on failure, since no reader exists yet to own
                // it.
                if (connection != null)
                {
                    connection.Close();
                }
                throw;
            }
            return reader;
        }

        /// <summary>
        /// Loads just the first result set into one table named Table1.
        /// </summary>
        public DataSet GetDataSet(string procedureName, List<DbParameter> parameters, CommandType commandType = CommandType.StoredProcedure)
        {
            DbDataReader reader;
            DataSet dataSet = new DataSet();
            DbConnection connection = null;

            try
            {
                connection = this.GetConnection();
                DbCommand oCommand = this.GetCommand(connection, procedureName, commandType);

                if (parameters != null && parameters.Count > 0)
                {
                    oCommand.Parameters.AddRange(parameters.ToArray());
                }

                reader = oCommand.ExecuteReader(CommandBehavior.CloseConnection);
                // Disposing the reader also closes the connection through CloseConnection, so
                // success needs no explicit close. On failure the catch closes it again, which
                // does nothing to an already closed connection.
                using (reader)
                {
                    dataSet.Tables.Add("Table1");
                    dataSet.Tables[0].Load(reader);
                }
            }
            catch (Exception)
            {
                if (connection != null)
                {
                    connection.Close();
                }
                throw;
            }
            return dataSet;
        }
        /// <summary>
        /// SqlDataAdapter.Fill adds one table per result set, named Table, Table1, Table2 and so
        /// on.
        /// </summary>
        public DataSet GetDataSets(string procedureName, List<DbParameter> parameters, CommandType commandType = CommandType.StoredProcedure)
        {
            DataSet dataSet = new DataSet();

            SqlConnection connection = new SqlConnection(ConnectionString);
            try
            {
                SqlCommand oCommand = new SqlCommand(procedureName, connection);
                oCommand.CommandType = CommandType.StoredProcedure;

                if (parameters != null && parameters.Count > 0)
                {
                    oCommand.Parameters.AddRange(parameters.ToArray());
                }

                SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
                sqlDataAdapter.SelectCommand = oCommand;
                // Opened explicitly, so Fill leaves it open and the finally block closes it on
                // success or failure.
                connection.Open();
                sqlDataAdapter.Fill(dataSet);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                connection.Close();
            }
            return dataSet;
        }

    }
}
