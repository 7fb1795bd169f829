/*
 * Plan-level outline node keyed by a Guid, forming a tree within one course plan the same way
 * course outlines do. ParentCode points at the parent node and is null for a root, and
 * CoursePlanOutLines holds the children.
 */
using SharedKernel.Global.Entities;
using System;
using System.Collections.Generic;

namespace DAL.Training.Entities
{
    public class CoursePlanOutLine : IAudit
    {
        public Guid CoursePlanOutLineCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int CoursePlanCode { get; set; }
        public Guid? ParentCode { get; set; }


        public virtual CoursePlan CoursePlan { get; set; }
        public virtual CoursePlanOutLine ParentCoursePlanOutLine { get; set; }
        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }

        public virtual ICollection<CoursePlanOutLine> CoursePlanOutLines { get; set; }

    }
}
