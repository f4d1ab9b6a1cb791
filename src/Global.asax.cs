/*
 * Registers the Web API routes once at startup and answers cross-origin preflight requests before
 * they reach any controller; the other application and session event handlers are empty.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Routing;
using System.Web.Security;
using System.Web.SessionState;

namespace SpreadsheetService
{
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            // Lets the second path segment name the action, as in "JSXLExport/ExportToExcel"; the
            // id segment may be left off.
            GlobalConfiguration.Configuration.Routes.MapHttpRoute(
             name: "DefaultApiAction",
            routeTemplate: "{controller}/{action}/{id}",
             defaults: new { id = RouteParameter.Optional }
             );
            RouteTable.Routes.MapHttpRoute(
              name: "DefaultApi",
              routeTemplate: "{controller}/{id}",
              defaults: new { id = RouteParameter.Optional }
              );
        }

        protected void Session_Start(object sender, EventArgs e)
        {

        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            // Both conditions must hold, so an OPTIONS request without an Origin header goes on
            // through the pipeline.
            if (Request.Headers.AllKeys.Contains("Origin") && Request.HttpMethod == "OPTIONS")
            {
                Response.StatusCode = 200;
                // Ending here returns an empty 200 reply, and no controller runs for the
                // preflight.
                Response.End();
            }
        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

        }

        protected void Application_Error(object sender, EventArgs e)
        {

        }

        protected void Session_End(object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {

        }
    }
}
