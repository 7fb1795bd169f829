/*
 * Generic repository for IAudit entities whose Edit keeps the original creation stamp. It loads
 * the tracked row and its Audit, copies CreationDate and CreatedBy onto the incoming audit, and
 * then writes the incoming values onto both tracked objects.
 */
using DAL.Training.ApplicationContext;
using Microsoft.EntityFrameworkCore;

namespace DAL.Training.Repositories
{
    public class GenericAuditRepository<T> : GenericRepository<T>, IRepositories.IGenericAuditRepository<T> where T : class, SharedKernel.Global.Entities.IAudit
    {

        public GenericAuditRepository(TrainingContext context) : base(context) { }

        public override void Edit(int id, T entity)
        {
            var original = context.Set<T>().Find(id);

            // Audit must be loaded explicitly before its fields are read, because Find does not
            // bring in references.
            context.Entry(original).Reference(p => p.Audit).Load();

            //UPDATE ENTITY AUDIT
            entity.Audit.CreationDate = original.Audit.CreationDate;
            entity.Audit.CreatedBy = original.Audit.CreatedBy;


            context.Entry(original)
             .CurrentValues
             .SetValues(entity);

            context.Entry(original.Audit)
             .CurrentValues
             .SetValues(entity.Audit);
        }
    }
}
