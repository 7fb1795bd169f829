/*
 * Read-only access to shared tables: rows by a filter expression, all rows, or one row by an int
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace DAL.Training.IRepositories
{
    public interface IGenericReadRepository<T> where T : class
    {
        IEnumerable<T> Find(Expression<Func<T, bool>> expression);
        IEnumerable<T> GetAll();
        T GetById(int id);
    }
}
