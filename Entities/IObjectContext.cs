/*
 * A disposable abstraction for creating typed entity sets and saving changes.
 */
using System.Data.Entity.Core.Objects;

namespace Entities
{
	public interface IObjectContext : System.IDisposable
	{
		IObjectSet<T> CreateObjectSet<T>() where T : class;
		void SaveChanges();
	}
}
