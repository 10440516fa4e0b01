using Entities;
using System;
using System.ServiceModel.DomainServices.Server;

namespace EntRIAServices.Web
{
    public class DomainServiceFactory : IDomainServiceFactory
    {
        private IDomainServiceFactory _defaultFactory;
        private DBData _dataContext = null;

        public DomainServiceFactory(IDomainServiceFactory defaultFactory)
        {
            _defaultFactory = defaultFactory;

            string fileString = @"metadata=C:\Users\DevUser\Documents\Visual Studio 2010\Projects\BasicDataViewer\BasicDataViewer\bin\DBData.csdl|C:\Users\DevUser\Documents\Visual Studio 2010\Projects\BasicDataViewer\BasicDataViewer\bin\DBData.ssdl|C:\Users\DevUser\Documents\Visual Studio 2010\Projects\BasicDataViewer\BasicDataViewer\bin\DBData.msl;provider=System.Data.SqlClient;provider connection string='Data Source=YOUR_PC_NAME\YOUR_SQL_SERVER_NAME;Initial Catalog=YOUR_DB;User ID=sa;Password=DB_PASSWORD;MultipleActiveResultSets=True'";

            _dataContext = new DBData(fileString);
        }

        public DomainService CreateDomainService(Type domainServiceType, DomainServiceContext context)
        {
            if (domainServiceType == typeof(AccessableDomainService))
            {
                DomainService oNewService = (DomainService)Activator.CreateInstance(domainServiceType, _dataContext);
                oNewService.Initialize(context);
                return oNewService;
            }
            else
                return _defaultFactory.CreateDomainService(domainServiceType, context);
        }
        public void ReleaseDomainService(DomainService domainService)
        {
            domainService.Dispose();
        }
    }
}
