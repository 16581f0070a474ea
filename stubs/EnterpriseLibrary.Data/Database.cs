// Stand-in for Enterprise Library's data block (Microsoft.Practices.EnterpriseLibrary.Data),
// which no registry here serves: only the members that the site calls, on MariaDB through MySqlConnector.
using System.Data;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>
    /// A database reached by its connection string
    /// </summary>
    public class Database
    {
        private readonly string strConnectionString;

        internal Database(string strConnection)
        {
            strConnectionString = strConnection;
        }

        /// <summary>
        /// Calls the stored procedure with the values in order and returns its result sets
        /// </summary>
        /// <param name="storedProcedureName">Stored procedure name</param>
        /// <param name="parameterValues">Values of its parameters, in order</param>
        /// <returns>DataSet of the result sets</returns>
        public DataSet ExecuteDataSet(string storedProcedureName, params object[] parameterValues)
        {
            using (MySqlConnection objConnection = new MySqlConnection(strConnectionString))
            using (MySqlCommand objCommand = objConnection.CreateCommand())
            {
                string[] arrNames = new string[parameterValues.Length];
                for (int i = 0; i < parameterValues.Length; i++)
                {
                    arrNames[i] = "@p" + i;
                    objCommand.Parameters.AddWithValue(arrNames[i], parameterValues[i]);
                }
                objCommand.CommandText = "CALL " + storedProcedureName + "(" + string.Join(", ", arrNames) + ")";
                DataSet ds = new DataSet();
                new MySqlDataAdapter(objCommand).Fill(ds);
                return ds;
            }
        }
    }

    /// <summary>
    /// Makes Database objects
    /// </summary>
    public static class DatabaseFactory
    {
        /// <summary>
        /// Returns the database of a connection string
        /// </summary>
        /// <param name="strConnection">Connection string</param>
        /// <param name="bIsConnectionString">True: the first argument is the connection string itself</param>
        /// <returns>Database</returns>
        public static Database CreateDatabase(string strConnection, bool bIsConnectionString)
        {
            return new Database(strConnection);
        }
    }
}
