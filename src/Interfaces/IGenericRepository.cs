/*
 * Data-access contract for any entity class: lookup by key, a filtered and ordered query with
 * eager-loaded navigations, write methods that only mark changes, and Save, which commits them.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Mvc;

namespace OnlineClinic.Interfaces;

public interface IGenericRepository<T> where T : class
{
    T GetById(object id);

    /// <summary>
    /// Callers take the query from the result's Value; at that point it has not been run.
    /// </summary>
    ActionResult<IQueryable<T>> GetAll(Expression<Func<T, bool>> filter = null,
        Func<IQueryable<T>, IOrderedQueryable<T>> orderBy = null,
        string[] includes = null);

    void Insert(T entity);

    void InsertRange(IEnumerable<T> entities);

    void Update(T entity);

    void Delete(T entity);

    void DeleteRange(IEnumerable<T> entities);

    void Save();
}
