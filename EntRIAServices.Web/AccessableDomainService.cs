/*
 * Exposes Zip records to RIA clients: two queries filter the context's Zips by city, and insert,
 * update and delete operations write through the context by entity key, saving right after each
 * change. The constructor works out the qualified entity set name once, and every write uses it to
 * build keys and target the set.
 */
using Entities;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.ServiceModel.DomainServices.Hosting;
using System.ServiceModel.DomainServices.Server;

namespace EntRIAServices.Web
{
    [EnableClientAccess()]
    public class AccessableDomainService : DomainService
    {
        private DBData _context = null;
        protected string EntitySetName { get; private set; }

        public AccessableDomainService(DBData dataContext)
        {
            _context = dataContext;
            FetchEntitySetName();
        }

        private void FetchEntitySetName()
        {
            // Picks the one generic property of the context that is assignable to IQueryable<Zip>;
            // Single throws if there are none or several, so construction fails instead of
            // choosing a set.
            var zipSetProperty = _context.GetType().GetProperties().Single(p => p.PropertyType.IsGenericType && typeof(IQueryable<Zip>).IsAssignableFrom(p.PropertyType));
            this.EntitySetName = DBData.ContainerName + "." + zipSetProperty.Name;
        }

        [Query(IsDefault = true)]
        public IQueryable<Zip> GetDefault()
        {
            return _context.Zips.Where(x => x.City == "Irving");
        }

        public IQueryable<Zip> GetByCityName(string cityName)
        {
            return _context.Zips.Where(x => x.City == cityName);
        }

        [Update]
        public virtual void SaveCommand(Zip oZipToSave)
        {
            Object oStoredZip = null;
            // Looks up the stored Zip by its ZipCode key. If found, the incoming values overwrite
            // it; otherwise the Zip is added, so an update of a record that is no longer stored
            // recreates it.
            if (_context.TryGetObjectByKey(new System.Data.Entity.Core.EntityKey(this.EntitySetName, "ZipCode", oZipToSave.ZipCode), out oStoredZip))
                _context.ApplyCurrentValues(this.EntitySetName, oZipToSave);
            else
                _context.AddObject(this.EntitySetName, oZipToSave);
            _context.SaveChanges();
        }

        [Insert]
        public virtual void Add(Zip oNewZip)
        {
            _context.AddObject(this.EntitySetName, oNewZip);
            _context.SaveChanges();
        }

        [Delete]
        public virtual void Delete(Zip oZip)
        {
            Object oStoredZip = null;
            _context.TryGetObjectByKey(new System.Data.Entity.Core.EntityKey(this.EntitySetName, "ZipCode", oZip.ZipCode), out oStoredZip);
            _context.DeleteObject(oStoredZip);
            _context.SaveChanges();
        }
    }
}
