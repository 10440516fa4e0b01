/*
 * Entity Framework object context for the DBData container, built from the named connection
 * string, a given string or an existing EntityConnection. Each constructor turns lazy loading off.
 */
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;

namespace Entities
{
	public class DBData : ObjectContext
	{
		public const string ConnectionString = "name=DBData";
		public const string ContainerName = "DBData";

		#region Constructors

		public DBData()
			: base(ConnectionString, ContainerName)
		{
			// With lazy loading off, related entities load only when they are requested
			// explicitly.
			this.ContextOptions.LazyLoadingEnabled = false;
		}

		public DBData(string connectionString)
			: base(connectionString, ContainerName)
		{
			this.ContextOptions.LazyLoadingEnabled = false;
		}

		public DBData(EntityConnection connection)
			: base(connection, ContainerName)
		{
			this.ContextOptions.LazyLoadingEnabled = false;
		}

		#endregion

		#region ObjectSet Properties

		private ObjectSet<Zip> _zips;
		public ObjectSet<Zip> Zips
		{
			// Creates the Zips set on first read and returns the same set afterward.
			get { return _zips  ?? (_zips = CreateObjectSet<Zip>("Zips")); }
		}

		#endregion

	}
}
