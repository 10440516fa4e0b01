/*
 * Creates domain services on request, giving AccessableDomainService a new DBData built from a
 * connection string read once at construction, and handing every other type to the wrapped default
 * factory. Release disposes any service directly, whichever factory created it.
 */
using Entities;
using System;
using System.ServiceModel.DomainServices.Server;

namespace EntRIAServices.Web
{
    public class DomainServiceFactory : IDomainServiceFactory
    {
        private IDomainServiceFactory _defaultFactory;
        private string _connectionString = null;

        public DomainServiceFactory(IDomainServiceFactory defaultFactory)
        {
            _defaultFactory = defaultFactory;

            // The value is captured once, so later changes to DBData.ConnectionString do not reach
            // services created afterwards.
            _connectionString = DBData.ConnectionString;
        }

        public DomainService CreateDomainService(Type domainServiceType, DomainServiceContext context)
        {
            if (domainServiceType == typeof(AccessableDomainService))
            {
                // Activator needs a constructor on the service that takes one DBData argument, and
                // each request gets its own DBData instance.
                DomainService oNewService = (DomainService)Activator.CreateInstance(domainServiceType, new DBData(_connectionString));
                oNewService.Initialize(context);
                return oNewService;
            }
            else
                return _defaultFactory.CreateDomainService(domainServiceType, context);
        }
        public void ReleaseDomainService(DomainService domainService)
        {
            // Release is never passed to the default factory, even for services that factory
            // created.
            domainService.Dispose();
        }
    }
}
