using System.Configuration;

namespace FT.iNetNet
{
    /// <summary>
    /// Payment gateway settings from Web.config
    /// </summary>
    public static class PGConfigManager
    {
        /// <summary>
        /// Dual verification with YES Bank's reconciliation service: "ON" turns it on
        /// </summary>
        public static string DUALVERIFICATION_YESBANK
        {
            // The raw value is returned, null when the key is absent; nothing here compares it
            // with "ON".
            get { return ConfigurationManager.AppSettings["DUALVERIFICATION_YESBANK"]; }
        }
    }
}
