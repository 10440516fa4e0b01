// Stand-in for WCF RIA Services' server library (System.ServiceModel.DomainServices.Server),
// which no registry serves: only what this project calls, written from its callers.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.ServiceModel.DomainServices.Client;

namespace System.ServiceModel.DomainServices.Server
{
    public interface IDomainServiceFactory
    {
        DomainService CreateDomainService(Type domainServiceType, DomainServiceContext context);
        void ReleaseDomainService(DomainService domainService);
    }

    /// <summary>
    /// Empty here, unlike the real DomainServiceContext, which carries the operation type and a
    /// service provider for the request.
    /// </summary>
    public class DomainServiceContext
    {
    }

    public abstract class DomainService : IDisposable
    {
        public static IDomainServiceFactory Factory { get; set; } = new DefaultFactory();

        public DomainServiceContext ServiceContext { get; private set; }

        public virtual void Initialize(DomainServiceContext context)
        {
            ServiceContext = context;
        }

        /// <summary>Runs the query method of that name with the parameters of the same names.</summary>
        public Array Query(string queryName, NameValueCollection parameters)
        {
            var method = GetType().GetMethod(queryName);
            if (method == null || !IsQuery(method))
                throw new MissingMethodException(GetType().Name, queryName);
            var arguments = method.GetParameters().Select(p => Convert.ChangeType(parameters[p.Name], p.ParameterType)).ToArray();
            var results = ((IEnumerable)method.Invoke(this, arguments)).Cast<object>().ToArray();
            var array = Array.CreateInstance(method.ReturnType.GetGenericArguments()[0], results.Length);
            results.CopyTo(array, 0);
            return array;
        }

        internal static bool IsQuery(MethodInfo method)
        {
            return method.ReturnType.IsGenericType && method.ReturnType.GetGenericTypeDefinition() == typeof(IQueryable<>);
        }

        /// <summary>Hands each entry's entity to the method marked for its operation.</summary>
        public ChangeSetEntry[] Submit(ChangeSetEntry[] changeSet)
        {
            // Unlike the real Submit, which takes a ChangeSet, authorizes and validates it and
            // ends by calling PersistChangeSet, this one only invokes the matching methods and
            // returns the entries it was given.
            foreach (var entry in changeSet)
            {
                var attribute = entry.Operation == EntityOperationType.Insert ? typeof(InsertAttribute)
                    : entry.Operation == EntityOperationType.Update ? typeof(UpdateAttribute) : typeof(DeleteAttribute);
                GetType().GetMethods()
                    .Single(m => m.IsDefined(attribute, true) && m.GetParameters()[0].ParameterType.IsInstanceOfType(entry.Entity))
                    .Invoke(this, new[] { entry.Entity });
            }
            return changeSet;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        private class DefaultFactory : IDomainServiceFactory
        {
            public DomainService CreateDomainService(Type domainServiceType, DomainServiceContext context)
            {
                var service = (DomainService)Activator.CreateInstance(domainServiceType);
                service.Initialize(context);
                return service;
            }

            public void ReleaseDomainService(DomainService domainService)
            {
                domainService.Dispose();
            }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class QueryAttribute : Attribute
    {
        public bool IsDefault { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class InsertAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class UpdateAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class DeleteAttribute : Attribute
    {
    }
}
