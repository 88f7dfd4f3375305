/*
 * Adds a wildcard CORS origin header to every incoming request. For OPTIONS preflights it also
 * announces POST, the allowed headers and a cache age, then ends the response so that no service
 * handles it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;

namespace CorsEnabledService
{
    public class Global : System.Web.HttpApplication
    {

        protected void Application_BeginRequest( object sender, EventArgs e )
        {
            HttpContext.Current.Response.AddHeader( "Access-Control-Allow-Origin", "*" );
			if( HttpContext.Current.Request.HttpMethod == "OPTIONS" )
			{
				HttpContext.Current.Response.AddHeader( "Access-Control-Allow-Methods", "POST" );
				HttpContext.Current.Response.AddHeader( "Access-Control-Allow-Headers", "Content-Type, Accept" );
				HttpContext.Current.Response.AddHeader( "Access-Control-Max-Age", "1728000" );
				HttpContext.Current.Response.End();
			}
        }
    }
}
