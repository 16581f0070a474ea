using System.Configuration;

namespace FT.GenericBL
{
    /// <summary>
    /// Generic settings from Web.config
    /// </summary>
    public static class GenericConfigManager
    {
        /// <summary>
        /// Connection string of the payment gateway database
        /// </summary>
        public static string PG_CONN_STRING
        {
            // Gives null when the key is absent from appSettings; no default is applied.
            get { return ConfigurationManager.AppSettings["PG_CONN_STRING"]; }
        }
    }
}
