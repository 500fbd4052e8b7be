/*
 * Wraps one Entity Framework DbSet per entity type behind IGenericRepository. Reads come back as
 * deferred queries that run only when enumerated, and writes only mark entities in the context's
 * change tracker. Nothing reaches the database until Save. The context is scoped, so every
 * repository resolved in one request shares it, and Save on any of them commits the pending
 * changes of all of them.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using OnlineClinic.DAL;
using OnlineClinic.Interfaces;

namespace OnlineClinic.DMAL
{
    public class GenericRepository<T> : IGenericRepository<T> where T : class
    {
        private readonly OC_DBContext _context;
        private readonly DbSet<T> _set;

        public GenericRepository(OC_DBContext context)
        {
            _context = context;
            _set = context.Set<T>();
        }

        /// <summary>
        /// Find looks among already tracked entities first and queries only on a miss; it returns
        /// null when no row has that key.
        /// </summary>
        public T GetById(object id) => _set.Find(id);

        public ActionResult<IQueryable<T>> GetAll(Expression<Func<T, bool>> filter = null,
            Func<IQueryable<T>, IOrderedQueryable<T>> orderBy = null,
            string[] includes = null)
        {
            IQueryable<T> query = _set;
            if (filter != null) query = query.Where(filter);
            // A null includes array loads no navigations; each string is a navigation path to
            // eager-load.
            foreach (var include in includes ?? Array.Empty<string>()) query = query.Include(include);
            if (orderBy != null) query = orderBy(query);
            return new ActionResult<IQueryable<T>>(query);
        }

        public void Insert(T entity) => _set.Add(entity);

        public void InsertRange(IEnumerable<T> entities) => _set.AddRange(entities);

        /// <summary>
        /// Update marks the entity as modified; when its key is generated by the database and still
        /// unset, EF Core tracks it as added instead.
        /// </summary>
        public void Update(T entity) => _set.Update(entity);

        public void Delete(T entity) => _set.Remove(entity);

        public void DeleteRange(IEnumerable<T> entities) => _set.RemoveRange(entities);

        public void Save() => _context.SaveChanges();
    }
}
