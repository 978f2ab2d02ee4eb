/*
 * ASP.NET application events, all empty except the error handler. That handler writes the
 * innermost exception's message, HTML-encoded, into the response and then clears the error.
 */
using System;
using System.Web;

namespace GesWork
{
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
        }

        protected void Session_Start(object sender, EventArgs e)
        {
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
        }

        protected void Application_Error(object sender, EventArgs e)
        {
            Exception exc = Server.GetLastError().GetBaseException();

            Response.Write(HttpUtility.HtmlEncode(exc.Message));
            // Clearing the error keeps ASP.NET from replacing the response with its own error
            // page.
            Server.ClearError();
        }

        protected void Session_End(object sender, EventArgs e)
        {
        }

        protected void Application_End(object sender, EventArgs e)
        {
        }
    }
}
