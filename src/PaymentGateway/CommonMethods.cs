using System.Collections.Specialized;
using System.Web;

namespace FT.GenericBL
{
    /// <summary>
    /// Methods shared by the bank result pages
    /// </summary>
    public static class CommonMethods
    {
        /// <summary>
        /// Reads the bank's result and returns the transaction status as HTML
        /// </summary>
        /// <param name="strPage">Page name</param>
        /// <param name="strBankId">Bank Id</param>
        /// <param name="collResponse">Response fields of the bank</param>
        /// <param name="strReferrer">Referrer of the request</param>
        /// <returns>Transaction status and reference</returns>
        public static string ProcessBankResponse(string strPage, string strBankId, NameValueCollection collResponse, string strReferrer)
        {
            string strSuccess = collResponse["flgSuccess"];
            string strMerchRefNbr = collResponse["fldMerchRefNbr"];
            LogWriter.WriteLog(strPage, "ProcessBankResponse", strBankId + " flgSuccess=" + strSuccess + " fldMerchRefNbr=" + strMerchRefNbr + " Referrer=" + strReferrer, "PG");
            // Only an exact "S" counts as success; a missing field (null), lowercase "s" or any
            // other value reads as failed.
            string strStatus = strSuccess == "S" ? "Transaction Successful" : "Transaction Failed";
            // The reference comes from the bank's fields, so it is HTML-encoded before going into
            // the page; a missing reference shows as empty.
            return strStatus + "<br />Transaction Reference No : " + HttpUtility.HtmlEncode(strMerchRefNbr);
        }
    }
}
