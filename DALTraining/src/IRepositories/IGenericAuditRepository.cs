namespace DAL.Training.IRepositories
{
    /// <summary>
    /// A generic repository whose Edit keeps the stored creator and creation date.
    /// </summary>
    public interface IGenericAuditRepository<T> : IGenericRepository<T> where T : class, SharedKernel.Global.Entities.IAudit
    {
    }
}
