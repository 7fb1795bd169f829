using SharedKernel.Global.Entities;

namespace DAL.Training.Entities
{
    /// <summary>
    /// An external trainer, optionally linked to a security user.
    /// </summary>
    public class Trainer : IAudit
    {
        public int TrainerCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int? SecurityUserCode { get; set; }

        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }

        public virtual SharedKernel.Global.Entities.SecurityUser SecurityUser { get; set; }
    }
}
