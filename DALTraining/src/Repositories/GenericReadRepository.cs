/*
 * Read-only generic access to any entity set of TrainingContext. Find returns a deferred query,
 * GetAll materialises the whole set, and GetById uses the context's primary-key Find.
 */
using DAL.Training.ApplicationContext;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DAL.Training.Repositories
{
    public class GenericReadRepository<T> : IRepositories.IGenericReadRepository<T> where T : class
    {
        protected readonly TrainingContext context;

        public GenericReadRepository(TrainingContext context)
        {
            this.context = context;
        }

        public IEnumerable<T> Find(Expression<Func<T, bool>> expression)
            => context.Set<T>().Where(expression);

        public IEnumerable<T> GetAll()
            => context.Set<T>().ToList();
        public T GetById(int id)
            => context.Set<T>().Find(id);
    }
}
