// Stand-in for WCF RIA Services' client library (System.ServiceModel.DomainServices.Client),
// which no registry serves: only what this project calls, written from its callers. It speaks
// the wire format of the host in Hosting.cs: DataContractSerializer XML over HTTP.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;

namespace System.ComponentModel.DataAnnotations
{
    /// <summary>
    /// This is an empty marker with no effect here, since the stub's ChangeSetEntry carries no
    /// original values; in the real library such properties travel back to the server in the
    /// entry's OriginalEntity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RoundtripOriginalAttribute : Attribute
    {
    }
}

namespace System.ServiceModel.DomainServices.Client
{
    public enum EntityState { Detached, Unmodified, Modified, New, Deleted }

    [Flags]
    public enum EntitySetOperations { None = 0, Add = 1, Edit = 2, Remove = 4, All = Add | Edit | Remove }

    public enum EntityOperationType { Insert, Update, Delete }

    [DataContract(Namespace = "DomainServices")]
    public class ChangeSetEntry
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public object Entity { get; set; }
        [DataMember] public EntityOperationType Operation { get; set; }
    }

    [DataContract(Namespace = "DomainServices")]
    public class DomainServiceFault
    {
        [DataMember] public string ErrorMessage { get; set; }
    }

    public class DomainOperationException : Exception
    {
        public DomainOperationException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Empty here, unlike the real QueryResult, which carries a query's root results, included
    /// results and total count.
    /// </summary>
    public class QueryResult<T>
    {
    }

    [DataContract]
    public abstract class Entity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public EntityState EntityState { get; internal set; }

        public abstract object GetIdentity();

        /// <summary>An edit of a loaded entity marks it Modified, to be sent by SubmitChanges.</summary>
        protected void RaiseDataMemberChanging(string propertyName)
        {
            if (EntityState == EntityState.Unmodified)
                EntityState = EntityState.Modified;
        }

        protected void RaiseDataMemberChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Applies the property's attributes: Editable(false) refuses a change, but for a
        /// first value where AllowInitialValue is set.</summary>
        protected void ValidateProperty(string propertyName, object value)
        {
            var property = GetType().GetProperty(propertyName);
            var editable = property.GetCustomAttribute<EditableAttribute>();
            if (editable != null && !editable.AllowEdit && !(editable.AllowInitialValue && property.GetValue(this) == null))
                throw new InvalidOperationException(propertyName + " cannot be changed.");
            Validator.ValidateProperty(value, new ValidationContext(this) { MemberName = propertyName });
        }

        internal void CopyDataMembersFrom(Entity source)
        {
            foreach (var property in GetType().GetProperties().Where(p => p.IsDefined(typeof(DataMemberAttribute))))
                property.SetValue(this, property.GetValue(source));
        }
    }

    public abstract class EntitySet
    {
        internal readonly List<Entity> Entities = new List<Entity>();
        internal readonly List<Entity> Removed = new List<Entity>();
        internal abstract Type EntityType { get; }
    }

    /// <summary>Holds each identity once; Add and Remove are recorded for SubmitChanges.</summary>
    public sealed class EntitySet<TEntity> : EntitySet, IEnumerable<TEntity> where TEntity : Entity
    {
        private readonly EntitySetOperations _supportedOperations;

        internal EntitySet(EntitySetOperations supportedOperations)
        {
            _supportedOperations = supportedOperations;
        }

        internal override Type EntityType => typeof(TEntity);

        public void Add(TEntity entity)
        {
            if (!_supportedOperations.HasFlag(EntitySetOperations.Add))
                throw new NotSupportedException();
            if (entity.GetIdentity() != null && Find(entity.GetIdentity()) != null)
                throw new InvalidOperationException("An entity with the same identity already exists in this set.");
            entity.EntityState = EntityState.New;
            Entities.Add(entity);
        }

        public void Remove(TEntity entity)
        {
            if (!_supportedOperations.HasFlag(EntitySetOperations.Remove))
                throw new NotSupportedException();
            Entities.Remove(entity);
            entity.EntityState = entity.EntityState == EntityState.New ? EntityState.Detached : EntityState.Deleted;
            if (entity.EntityState == EntityState.Deleted)
                Removed.Add(entity);
        }

        /// <summary>A loaded entity whose identity the set holds merges into the one it has.</summary>
        internal TEntity Load(TEntity entity)
        {
            var held = Find(entity.GetIdentity());
            if (held != null)
                return held;
            entity.EntityState = EntityState.Unmodified;
            Entities.Add(entity);
            return entity;
        }

        private TEntity Find(object identity)
        {
            return this.FirstOrDefault(e => Equals(e.GetIdentity(), identity));
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return Entities.Cast<TEntity>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract class EntityContainer
    {
        internal readonly List<EntitySet> EntitySets = new List<EntitySet>();

        protected void CreateEntitySet<TEntity>(EntitySetOperations supportedOperations) where TEntity : Entity
        {
            EntitySets.Add(new EntitySet<TEntity>(supportedOperations));
        }

        public EntitySet<TEntity> GetEntitySet<TEntity>() where TEntity : Entity
        {
            return EntitySets.OfType<EntitySet<TEntity>>().Single();
        }
    }

    public sealed class EntityQuery<TEntity> where TEntity : Entity
    {
        internal EntityQuery(string queryName, IDictionary<string, object> parameters)
        {
            QueryName = queryName;
            Parameters = parameters ?? new Dictionary<string, object>();
        }

        public string QueryName { get; }
        internal IDictionary<string, object> Parameters { get; }
    }

    public abstract class DomainClient
    {
        /// <summary>Sends a request to the service's operation and returns the answer.</summary>
        protected internal abstract Stream Send(string operation, string queryString, byte[] body);
    }

    public class WebDomainClient<TContract> : DomainClient
    {
        private readonly Uri _serviceUri;

        public WebDomainClient(Uri serviceUri)
        {
            _serviceUri = serviceUri;
        }

        protected internal override Stream Send(string operation, string queryString, byte[] body)
        {
            using (var client = new WebClient())
            {
                var address = _serviceUri + "/" + operation + queryString;
                try
                {
                    return new MemoryStream(body == null ? client.DownloadData(address) : client.UploadData(address, body));
                }
                catch (WebException e) when (e.Response != null)
                {
                    var fault = (DomainServiceFault)new DataContractSerializer(typeof(DomainServiceFault)).ReadObject(e.Response.GetResponseStream());
                    throw new DomainOperationException(fault.ErrorMessage);
                }
            }
        }
    }

    /// <summary>Loads queries into its entity sets and submits their changes; both finish before they return.</summary>
    public abstract class DomainContext
    {
        private readonly DomainClient _domainClient;
        private EntityContainer _entityContainer;

        protected DomainContext(DomainClient domainClient)
        {
            _domainClient = domainClient;
        }

        public EntityContainer EntityContainer => _entityContainer ?? (_entityContainer = CreateEntityContainer());

        protected abstract EntityContainer CreateEntityContainer();

        /// <summary>Applies the validation attributes of the method's parameters.</summary>
        protected void ValidateMethod(string methodName, IDictionary<string, object> parameters)
        {
            foreach (var parameter in GetType().GetMethod(methodName).GetParameters())
                Validator.ValidateValue(parameters[parameter.Name], new ValidationContext(this) { MemberName = parameter.Name }, parameter.GetCustomAttributes<ValidationAttribute>());
        }

        /// <summary>
        /// hasSideEffects and isComposable are ignored here, so every query goes out as a GET with
        /// its parameters in the query string; the real library sends a query with side effects by
        /// POST.
        /// </summary>
        protected EntityQuery<TEntity> CreateQuery<TEntity>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable) where TEntity : Entity
        {
            return new EntityQuery<TEntity>(queryName, parameters);
        }

        /// <summary>
        /// Blocks until the answer arrives and returns the entities, unlike the real Load, which
        /// starts an asynchronous load and returns a LoadOperation.
        /// </summary>
        public IList<TEntity> Load<TEntity>(EntityQuery<TEntity> query) where TEntity : Entity
        {
            var queryString = "?" + string.Join("&", query.Parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(Convert.ToString(p.Value))));
            var entities = (TEntity[])Serializer(typeof(TEntity[])).ReadObject(_domainClient.Send(query.QueryName, queryString, null));
            return entities.Select(EntityContainer.GetEntitySet<TEntity>().Load).ToList();
        }

        /// <summary>Sends the recorded inserts, edits and removals, and takes back the values that the service returns.</summary>
        public void SubmitChanges()
        {
            var changes = EntityContainer.EntitySets.SelectMany(s => s.Entities.Where(e => e.EntityState != EntityState.Unmodified).Concat(s.Removed)).ToList();
            var changeSet = changes.Select((e, i) => new ChangeSetEntry
            {
                Id = i,
                Entity = e,
                Operation = e.EntityState == EntityState.New ? EntityOperationType.Insert
                    : e.EntityState == EntityState.Modified ? EntityOperationType.Update : EntityOperationType.Delete
            }).ToArray();
            var serializer = Serializer(typeof(ChangeSetEntry[]));
            var body = new MemoryStream();
            serializer.WriteObject(body, changeSet);
            var results = (ChangeSetEntry[])serializer.ReadObject(_domainClient.Send("SubmitChanges", "", body.ToArray()));
            foreach (var result in results)
            {
                var entity = changes[result.Id];
                if (result.Operation != EntityOperationType.Delete)
                    entity.CopyDataMembersFrom((Entity)result.Entity);
                entity.EntityState = result.Operation == EntityOperationType.Delete ? EntityState.Detached : EntityState.Unmodified;
            }
            foreach (var entitySet in EntityContainer.EntitySets)
                entitySet.Removed.Clear();
        }

        private DataContractSerializer Serializer(Type type)
        {
            return new DataContractSerializer(type, EntityContainer.EntitySets.Select(s => s.EntityType));
        }
    }
}
