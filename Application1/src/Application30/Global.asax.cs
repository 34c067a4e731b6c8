using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Application30
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // An empty path opens Application1/MainPage, and id may be omitted.
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Application1", action = "MainPage", id = UrlParameter.Optional });
        }
    }
}
