/*
 * Handles the bank's return after a YES payment. On first load it logs the referrer, then passes
 * the posted form, or the query string when nothing was posted, to
 * CommonMethods.ProcessBankResponse and puts the returned HTML into divTransactionStatus. When
 * dual verification is on, it first posts the same form to the reconciliation URL that
 * GetBankDetails reads from the database, and processes the response only if that reply's
 * flgSuccess is "S". Any exception is logged and the user is sent to Error.aspx.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using FT.iNetNet;
using System.Net;
using System.IO;
using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Web.Profile;

namespace FT
{
    /// <summary>
    /// Implements IRequiresSessionState so session state is loaded for this request.
    /// </summary>
    public class PaymentGateway_ResultYES : FT.BasePageUI, global::System.Web.SessionState.IRequiresSessionState
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTransactionStatus;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea lblTransactionStatus;

        protected global::System.Web.UI.HtmlControls.HtmlForm frmResultIndusInd;

        /// <summary>
        /// Page Load Event
        /// </summary>
        /// <param name="sender">Object, Sender</param>
        /// <param name="e">EventArgs</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request is processed; postbacks of this page do nothing.
            if (!IsPostBack)
            {
                try
                {
                    String sReferrer = Request.UrlReferrer == null ? String.Empty : Convert.ToString(Request.UrlReferrer);
                    
                    LogWriter.WriteLog("ResultYES.aspx", "Page_Load", sReferrer, "PG");
                    NameValueCollection coll = Request.Form;
                    // The comparison is case-sensitive, so only exactly "ON" enables the
                    // verification round trip.
                    if (PGConfigManager.DUALVERIFICATION_YESBANK == "ON")
                    {
                        // An empty URL here, when no row exists or the lookup failed, makes
                        // WebRequest.Create throw, and the catch below turns that into a redirect
                        // to Error.aspx.
                        string strBankReconciliationURL = GetBankDetails("YES");
                        HttpWebRequest objRequest = null;
                        objRequest = (HttpWebRequest)WebRequest.Create(strBankReconciliationURL);
                        objRequest.Method = "POST";
                        objRequest.ContentType = "application/x-www-form-urlencoded";
                        objRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

                        // Request.Form.ToString() gives the URL-encoded name=value&name=value
                        // form, so the reconciliation call receives the same fields the bank
                        // posted here.
                        string strPost = coll.ToString();
                        LogWriter.WriteLog("ResultYes.aspx", "Page_Load", "YES URL[POST] - " + strBankReconciliationURL + "?" + strPost, "PG");

                        byte[] buffer = Encoding.UTF8.GetBytes(strPost);

                        // ContentLength is set before GetRequestStream, and it must equal the
                        // number of bytes written.
                        objRequest.ContentLength = buffer.Length;
                        objRequest.AllowAutoRedirect = true;
                        Stream PostData = objRequest.GetRequestStream();
                        PostData.Write(buffer, 0, buffer.Length);
                        PostData.Close();

                        HttpWebResponse responseObject = (HttpWebResponse)objRequest.GetResponse();

                        BinaryReader objBinaryReader = new BinaryReader(responseObject.GetResponseStream());
                        byte[] buf;
                        string sRespq = "";

                        // Reads the reply in 4096-byte chunks until ReadBytes returns an empty
                        // array at end of stream. Each chunk is decoded as ASCII, so any non-ASCII
                        // byte becomes '?'.
                        while (true)
                        {
                            buf = objBinaryReader.ReadBytes(4096);
                            if (buf.Length == 0) break;
                            sRespq = sRespq + System.Text.Encoding.ASCII.GetString(buf);
                        }

                        if (sRespq != "")
                        {
                            // Splits the reply into name=value pairs on '&', so
                            // "flgSuccess=S&fldMerchRefNbr=123" gives two keys, and keeps only the
                            // text between the first and second '='. A pair without '=', a
                            // repeated name or a missing flgSuccess key throws, which ends in the
                            // catch block.
                            string[] arrResp = sRespq.Split('&');
                            Dictionary<string, string> keyValue = arrResp.Select(x => x.Split('=')).ToDictionary(y => y[0], y => y[1]);

                            if (keyValue["flgSuccess"] != null && keyValue["flgSuccess"] == "S")
                            {
                                // Same choice as the unverified branch: posted form when present,
                                // otherwise the query string.
                                if (coll.Count != 0)
                                {
                                    LogWriter.WriteLog("ResultYES.aspx", "Page_Load", coll.ToString(), "PG");
                                    divTransactionStatus.InnerHtml = CommonMethods.ProcessBankResponse("ResultYES.aspx", "YES", coll, sReferrer);
                                }
                                else
                                {
                                    divTransactionStatus.InnerHtml = CommonMethods.ProcessBankResponse("ResultYES.aspx", "YES", Request.QueryString, sReferrer);
                                }
                            }
                            else
                            {
                                // On a failed check only lblTransactionStatus is filled;
                                // divTransactionStatus keeps its markup.
                                lblTransactionStatus.InnerText = "Transaction Verification Failed \r\nTransaction Reference No : " + keyValue["fldMerchRefNbr"];
                            }
                        }
                        objBinaryReader.Close();
                        responseObject.Close();
                    }
                    else
                    {
                        if (coll.Count != 0)
                        {
                            LogWriter.WriteLog("ResultYES.aspx", "Page_Load - POST", coll.ToString(), "PG");
                            divTransactionStatus.InnerHtml = CommonMethods.ProcessBankResponse("ResultYES.aspx", "YES", coll, sReferrer);
                        }
                        else
                        {
                            LogWriter.WriteLog("ResultYES.aspx", "Page_Load - GET", Request.QueryString.ToString(), "PG");
                            divTransactionStatus.InnerHtml = CommonMethods.ProcessBankResponse("ResultYES.aspx", "YES", Request.QueryString, sReferrer);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.WriteLog("ResultYES.aspx", "Page_Load", ex.ToString(), "PG");
                    // Passing false ends the response without aborting the thread, so the page
                    // lifecycle completes.
                    Response.Redirect("Error.aspx", false);
                }
            }
        }

        /// <summary>
        /// Typed access to the current request's profile.
        /// </summary>
        protected DefaultProfile Profile
        {
            get { return (DefaultProfile)Context.Profile; }
        }

        protected new global::ASP.global_asax ApplicationInstance
        {
            get
            {
                return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }

        /// <summary>
        /// Calls stp_GetBankDetails with the bank id and returns sReconciliationURL from the first
        /// row, or sBankURL when that column is empty. It returns an empty string when there are no
        /// rows or any exception occurs, since the catch discards it.
        /// </summary>
        private string GetBankDetails(string strBankId)
        {
            string strBankURL = string.Empty;
            try
            {
                Database dbInstance = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING, true);
                DataSet ds_page = dbInstance.ExecuteDataSet("stp_GetBankDetails", strBankId);
                if (ds_page != null)
                {
                    if ((ds_page.Tables.Count > 0 && ds_page.Tables[0].Rows.Count > 0))
                    {
                        if (Convert.ToString(ds_page.Tables[0].Rows[0]["sReconciliationURL"]) != string.Empty)
                        {
                            strBankURL = Convert.ToString(ds_page.Tables[0].Rows[0]["sReconciliationURL"]);
                        }
                        else
                        {
                            strBankURL = Convert.ToString(ds_page.Tables[0].Rows[0]["sBankURL"]);
                        }
                    }
                }
            }
            catch (Exception)
            { 
            }

            return strBankURL;
        }
    }
}
