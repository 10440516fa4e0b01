/*
 * At start-up, installs a DomainServiceFactory that wraps the factory already in place.
 */
using System;
using System.ServiceModel.DomainServices.Server;

namespace EntRIAServices.Web
{
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            DomainService.Factory = new DomainServiceFactory(DomainService.Factory);
        }
    }
}
