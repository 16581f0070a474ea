namespace ASP
{
    /// <summary>
    /// The site's application class, as ASP.NET names the one made from Global.asax
    /// </summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
