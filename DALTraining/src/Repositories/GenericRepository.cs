/*
 * Generic EF Core repository over one entity set of TrainingContext. Add, edit and remove
 * operations only stage changes on the context, which the caller must save. Edit finds the tracked
 * row by key and overwrites its values, and GenericAuditRepository overrides Edit to keep the
 * audit creation data.
 */
using DAL.Training.ApplicationContext;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.Training.Repositories
{
    public class GenericRepository<T> : IRepositories.IGenericRepository<T> where T : class
    {
        protected readonly TrainingContext context;

        public GenericRepository(TrainingContext context)
        {
            this.context = context;
        }

        public void Add(T entity)
                   => context.Set<T>().Add(entity);

        /// <summary>
        /// The id must exist, because Entry needs the row that Find returns. SetValues copies
        /// scalar properties with matching names and leaves navigations untouched.
        /// </summary>
        public virtual void Edit(int id, T entity)
        {
            var original = GetById(id);
            context.Entry(original)
            .CurrentValues
            .SetValues(entity);
        }

        public void AddRange(IEnumerable<T> entities)
                   => context.Set<T>().AddRange(entities);

        /// <summary>
        /// Returns an unexecuted query typed as IEnumerable that runs when enumerated, unlike
        /// GetAll, which runs immediately.
        /// </summary>
        public IEnumerable<T> Find(Expression<Func<T, bool>> expression)
            => context.Set<T>().Where(expression);

        public IEnumerable<T> GetAll()
            => context.Set<T>().ToList();

        public IQueryable<T> GetAllQueryable()
            => context.Set<T>().AsQueryable();

        /// <summary>
        /// The context's Find checks already-tracked entities before querying the database.
        /// </summary>
        public T GetById(int id)
           => context.Set<T>().Find(id);

        public void Remove(T entity)
                    => context.Set<T>().Remove(entity);

        public void RemoveRange(IEnumerable<T> entities)
                    => context.Set<T>().RemoveRange(entities);

    }
}
