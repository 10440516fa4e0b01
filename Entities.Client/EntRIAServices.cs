using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using EntRIAServices.Web;
using System.ServiceModel.DomainServices.Client;
using EntRIAServices;

namespace Entities
{
    /// <summary>
    /// Sealed client-side copy of the server Zip record; the data contract namespace must match the
    /// server type or the fields will not deserialize.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/Entities")]
    public sealed class Zip : Entity
    {
        
        private string _city;
        
        private string _county;
        
        private string _state;
        
        private decimal _taxRate;
        
        private byte[] _tstamp;
        
        private string _zipCode;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string City
        {
            get
            {
                return this._city;
            }
            set
            {
                // Every tracked setter follows the same order: announce changing, validate, store,
                // announce changed. A value that fails validation throws before the field is
                // written, so the old value stays and no changed event fires. Assigning the same
                // value does nothing.
                if ((this._city != value))
                {
                    this.RaiseDataMemberChanging("City");
                    this.ValidateProperty("City", value);
                    this._city = value;
                    this.RaiseDataMemberChanged("City");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string County
        {
            get
            {
                return this._county;
            }
            set
            {
                if ((this._county != value))
                {
                    this.RaiseDataMemberChanging("County");
                    this.ValidateProperty("County", value);
                    this._county = value;
                    this.RaiseDataMemberChanged("County");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string State
        {
            get
            {
                return this._state;
            }
            set
            {
                if ((this._state != value))
                {
                    this.RaiseDataMemberChanging("State");
                    this.ValidateProperty("State", value);
                    this._state = value;
                    this.RaiseDataMemberChanged("State");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TaxRate
        {
            get
            {
                return this._taxRate;
            }
            set
            {
                // Decimal comparison is by value, so 0.05m and 0.050m are equal here and setting
                // one over the other raises no events.
                if ((this._taxRate != value))
                {
                    this.RaiseDataMemberChanging("TaxRate");
                    this.ValidateProperty("TaxRate", value);
                    this._taxRate = value;
                    this.RaiseDataMemberChanged("TaxRate");
                }
            }
        }
        
        /// <summary>
        /// tstamp is exposed under its raw lowercase name; it must stay in step with the data
        /// member name the service serializes.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] tstamp
        {
            get
            {
                return this._tstamp;
            }
            set
            {
                // Arrays are compared by reference, so assigning a new array with the same bytes
                // still counts as a change and raises the events.
                if ((this._tstamp != value))
                {
                    this.RaiseDataMemberChanging("tstamp");
                    this.ValidateProperty("tstamp", value);
                    this._tstamp = value;
                    this.RaiseDataMemberChanged("tstamp");
                }
            }
        }
        
        /// <summary>
        /// ZipCode is the key, and RoundtripOriginal sends its original value back with updates so
        /// the server can find the record even after local edits.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        [global::System.ComponentModel.DataAnnotations.EditableAttribute(false, AllowInitialValue=true)]
        [global::System.ComponentModel.DataAnnotations.RoundtripOriginalAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ZipCode
        {
            get
            {
                return this._zipCode;
            }
            set
            {
                // ZipCode skips RaiseDataMemberChanging/RaiseDataMemberChanged, so a change is
                // only announced through RaisePropertyChanged and is not recorded as a data member
                // edit; the Editable(false, AllowInitialValue=true) attribute lets validation
                // accept a first value but refuse later ones.
                if ((this._zipCode != value))
                {
                    this.ValidateProperty("ZipCode", value);
                    this._zipCode = value;
                    this.RaisePropertyChanged("ZipCode");
                }
            }
        }
        
        /// <summary>
        /// Identity is the ZipCode string alone, so the entity set treats two Zip objects with the
        /// same code as the same record; a null code gives a null identity.
        /// </summary>
        public override object GetIdentity()
        {
            return this._zipCode;
        }
    }
}

namespace EntRIAServices.Web
{
    /// <summary>
    /// Client context for the Zip domain service. The default constructor uses a relative address,
    /// so the service file is resolved against the location the plug-in was loaded from.
    /// </summary>
    public sealed class AccessableDomainContext : DomainContext
    {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessableDomainContext"/> class.
        /// </summary>
        public AccessableDomainContext() : 
                this(new WebDomainClient<AccessableDomainContext.IAccessableDomainServiceContract>(new Uri("EntRIAServices-Web-AccessableDomainService.svc", UriKind.Relative)))
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessableDomainContext"/> class.
        /// </summary>
        public AccessableDomainContext(System.Uri serviceUri) : 
                this(new WebDomainClient<AccessableDomainContext.IAccessableDomainServiceContract>(serviceUri))
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessableDomainContext"/> class.
        /// </summary>
        public AccessableDomainContext(System.ServiceModel.DomainServices.Client.DomainClient domainClient) : 
                base(domainClient)
        {
        }
        
        /// <summary>
        /// Gets a collection of <see cref="Zip"/> entities that have been loaded through invoke operation or query operation calls on this <see cref="DomainContext"/> instance.
        /// Entities in this set are guaranteed to be unique, but may not represent all entities of this type that exist on the server.
        /// </summary>
        public EntitySet<Entities.Zip> Zips
        {
            get
            {
                // Returns the single Zip set from the container, where each identity appears at
                // most once; loading the same zip code again merges into the existing entity
                // rather than adding a duplicate.
                return base.EntityContainer.GetEntitySet<Entities.Zip>();
            }
        }
        
        /// <summary>
        /// Returns a new <see cref="EntityQuery{T}"/> representing a query for all <see cref="Zip"/> that will be loaded from the server when the query is evaluated.
        /// </summary>
        public EntityQuery<Entities.Zip> GetByCityNameQuery(string cityName)
        {
            // The parameter dictionary is built twice, once for client-side validation and once
            // for the query itself; the "cityName" key must match the service parameter name in
            // both.
            this.ValidateMethod("GetByCityNameQuery", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "cityName", cityName}
            });
            // The trailing arguments are hasSideEffects=false and isComposable=true: the query is
            // sent as an HTTP GET, matching WebGet on the contract, and callers can add Where,
            // OrderBy or paging before loading.
            return this.CreateQuery<Entities.Zip>("GetByCityName", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "cityName", cityName}
            }, false, true);
        }
        
        /// <summary>
        /// Returns a new <see cref="EntityQuery{T}"/> representing a query for all <see cref="Zip"/> that will be loaded from the server when the query is evaluated.
        /// </summary>
        public EntityQuery<Entities.Zip> GetDefaultQuery()
        {
            // With no parameters, null is passed instead of an empty dictionary.
            this.ValidateMethod("GetDefaultQuery", null);
            return this.CreateQuery<Entities.Zip>("GetDefault", null, false, true);
        }
        
        /// <summary>
        /// Creates a new instance of the <see cref="EntityContainer"/> that holds the entity sets of this <see cref="DomainContext"/>.
        /// </summary>
        /// <returns>A new instance of <see cref="EntityContainer"/>.</returns>
        protected override System.ServiceModel.DomainServices.Client.EntityContainer CreateEntityContainer()
        {
            // Called by the base class to build the container; the sets created here are the only
            // entity types this context can hold.
            return new AccessableDomainContextEntityContainer();
        }
        
        /// <summary>
        /// Container holding one entity set per entity type exposed by the service.
        /// </summary>
        internal sealed class AccessableDomainContextEntityContainer : System.ServiceModel.DomainServices.Client.EntityContainer
        {
            
            public AccessableDomainContextEntityContainer()
            {
                // EntitySetOperations.All allows add, edit and remove on Zip; narrowing it would
                // make SubmitChanges refuse those local changes.
                this.CreateEntitySet<Entities.Zip>(EntitySetOperations.All);
            }
        }
        
        /// <summary>
        /// Service interface or client <see cref="DomainContext"/> representing the domain service.
        /// Exposes the service asynchronous pattern calling the service operations.
        /// </summary>
        [System.ServiceModel.ServiceContractAttribute()]
        public interface IAccessableDomainServiceContract
        {
            /// <summary>
            /// Asynchronously invokes the GetByCityName method.
            /// </summary>
            /// <param name="callback">The delegate to execute when the operation is complete.</param>
            /// <param name="asyncState">An object to pass to the <paramref name="callback"/> delegate.</param>
            /// <returns>An <see cref="T:System.IAsyncResult"/> that represents the asynchronous operation.</returns>
            [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/AccessableDomainService/GetByCityName", ReplyAction="http://tempuri.org/AccessableDomainService/GetByCityNameResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/AccessableDomainService/GetByCityNameDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetByCityName(string cityName, System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Finishes the asynchronous operation started by <see cref="AccessableDomainContext.IAccessableDomainServiceContract.BeginGetByCityName"/>.
            /// </summary>
            /// <param name="result">The <see cref="T:System.IAsyncResult"/> returned from the original <see cref="AccessableDomainContext.IAccessableDomainServiceContract.BeginGetByCityName"/> call.</param>
            /// <returns>The results of the corresponding service operation.</returns>
            QueryResult<Entities.Zip> EndGetByCityName(System.IAsyncResult result);
            
            /// <summary>
            /// Asynchronously invokes the GetDefault method.
            /// </summary>
            /// <param name="callback">The delegate to execute when the operation is complete.</param>
            /// <param name="asyncState">An object to pass to the <paramref name="callback"/> delegate.</param>
            /// <returns>An <see cref="T:System.IAsyncResult"/> that represents the asynchronous operation.</returns>
            [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/AccessableDomainService/GetDefault", ReplyAction="http://tempuri.org/AccessableDomainService/GetDefaultResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/AccessableDomainService/GetDefaultDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetDefault(System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Finishes the asynchronous operation started by <see cref="AccessableDomainContext.IAccessableDomainServiceContract.BeginGetDefault"/>.
            /// </summary>
            /// <param name="result">The <see cref="T:System.IAsyncResult"/> returned from the original <see cref="AccessableDomainContext.IAccessableDomainServiceContract.BeginGetDefault"/> call.</param>
            /// <returns>The results of the corresponding service operation.</returns>
            QueryResult<Entities.Zip> EndGetDefault(System.IAsyncResult result);
            
            /// <summary>
            /// Asynchronously invokes the SubmitChanges method of the domain service.
            /// </summary>
            /// <param name="changeSet">The set of changes to send to the service for processing.</param>
            /// <param name="callback">The delegate to execute when the operation is complete.</param>
            /// <param name="asyncState">An object to pass to the <paramref name="callback"/> delegate.</param>
            /// <returns>An <see cref="T:System.IAsyncResult"/> that represents the asynchronous operation.</returns>
            [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/AccessableDomainService/SubmitChanges", ReplyAction="http://tempuri.org/AccessableDomainService/SubmitChangesResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/AccessableDomainService/SubmitChangesDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            System.IAsyncResult BeginSubmitChanges(System.Collections.Generic.IEnumerable<System.ServiceModel.DomainServices.Client.ChangeSetEntry> changeSet, System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Completes the asynchronous operation started by <see cref="AccessableDomainContext.IAccessableDomainServiceContract.BeginSubmitChanges"/>.
            /// </summary>
            /// <param name="result">The <see cref="T:System.IAsyncResult"/> returned from the original <see cref="AccessableDomainContext.IAccessableDomainServiceContract.BeginSubmitChanges"/> call.</param>
            /// <returns>The set of change entries that are the result of the service operation.</returns>
            System.Collections.Generic.IEnumerable<System.ServiceModel.DomainServices.Client.ChangeSetEntry> EndSubmitChanges(System.IAsyncResult result);
        }
    }
}
