/*
 * Course outline node keyed by a Guid, forming a tree within one course: ParentCode points at the
 * parent node, is null for a root, and CourseOutLines holds the child nodes.
 */
using SharedKernel.Global.Entities;
using System;
using System.Collections.Generic;

namespace DAL.Training.Entities
{
    public class CourseOutLine : IAudit
    {
        public Guid CourseOutLineCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int CourseCode { get; set; }
        public Guid? ParentCode { get; set; }


        public virtual Course Course { get; set; }
        public virtual CourseOutLine ParentCourseOutLine { get; set; }
        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }


        public virtual ICollection<CourseOutLine> CourseOutLines { get; set; }

      
    }
}
