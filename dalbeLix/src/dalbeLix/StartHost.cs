/*
 * OWIN startup used by SignHost: it builds a Web API configuration with CORS enabled and the route
 * api/{controller}/{action}/{id}, so each URL names its action directly.
 */
using Owin;
using System.Web.Http;
using System.Web.Http.Cors;

namespace dalbeLix
{
    class StartHost
    {
        public void Configuration(Owin.IAppBuilder appBuilder)
        {
            var config = new HttpConfiguration();
            config.EnableCors();
            config.Routes.MapHttpRoute(
            name: "DefaultApi",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
            appBuilder.UseWebApi(config);
        }
    }
}
