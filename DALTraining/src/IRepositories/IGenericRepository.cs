/*
 * Full access to one table: add singly or as a range, edit by key, remove, and find by expression.
 * Rows can be read as a finished list or as a query that can be composed further before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DAL.Training.IRepositories
{
    public interface IGenericRepository<T> where T : class
    {
        void Add(T entity);
        void Edit(int id, T entity);
        void AddRange(IEnumerable<T> entities);
        IEnumerable<T> Find(Expression<Func<T, bool>> expression);
        IEnumerable<T> GetAll();
        IQueryable<T> GetAllQueryable();
        T GetById(int id);
        void Remove(T entity);
        void RemoveRange(IEnumerable<T> entities);
    }
}
