/*
 * Checks that DomainServiceFactory builds AccessableDomainService itself, hands any other service
 * type to the factory it wraps, and disposes a service on release. The wrapped factory returns one
 * fixed OtherService, whose Dispose override records the call.
 */
using System;
using System.ServiceModel.DomainServices.Server;
using EntRIAServices.Web;
using Xunit;

public class DomainServiceFactoryTests
{
    [Fact]
    public void MakesAccessableDomainServiceHandsOtherTypesToTheDefaultAndDisposesOnRelease()
    {
        var other = new OtherService();
        var factory = new DomainServiceFactory(new DefaultFactory(other));

        Assert.IsType<AccessableDomainService>(factory.CreateDomainService(typeof(AccessableDomainService), new DomainServiceContext()));
        Assert.Same(other, factory.CreateDomainService(typeof(OtherService), new DomainServiceContext()));
        factory.ReleaseDomainService(other);
        Assert.True(other.Disposed);
    }

    private class OtherService : DomainService
    {
        public bool Disposed;

        protected override void Dispose(bool disposing)
        {
            Disposed = true;
        }
    }

    private class DefaultFactory : IDomainServiceFactory
    {
        private readonly DomainService _service;

        public DefaultFactory(DomainService service)
        {
            _service = service;
        }

        public DomainService CreateDomainService(Type domainServiceType, DomainServiceContext context)
        {
            return _service;
        }

        /// <summary>
        /// Does nothing, so a true Disposed after release can only come from DomainServiceFactory's
        /// own release.
        /// </summary>
        public void ReleaseDomainService(DomainService domainService)
        {
        }
    }
}
