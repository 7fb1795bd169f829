using System;
using System.Collections.Generic;

namespace SST.ArchitectureBase.IRepositories
{
    /// <summary>
    /// The operations every domain repository offers on its aggregate.
    /// </summary>
    public interface IDomainRepository<T> : IDisposable
    {
        void Add(T entity);
        void Edit(T entity);
        IEnumerable<T> GetAll();
        T GetById(int id);
        void Remove(T entity);
    }
}
