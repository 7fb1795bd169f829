using System;

namespace SharedKernel.Global.Entities
{
    /// <summary>
    /// Who created and last modified a row, and when; stored with its owner.
    /// </summary>
    public class CreateModify
    {
        public enum FillOptions
        {
            All
        }

        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }

        /// <summary>
        /// Copies the audit values of source into target and returns target, so a record never
        /// shares its audit object with another.
        /// </summary>
        public static CreateModify FillAuditProperty(CreateModify source, CreateModify target, FillOptions fillOption = FillOptions.All)
        {
            target.CreatedBy = source.CreatedBy;
            target.CreationDate = source.CreationDate;
            target.ModifiedBy = source.ModifiedBy;
            target.ModificationDate = source.ModificationDate;
            return target;
        }
    }
}
