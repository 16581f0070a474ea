namespace FT
{
    /// <summary>
    /// Base class of the payment gateway's pages
    /// </summary>
    public class BasePageUI : System.Web.UI.Page
    {
    }
}
