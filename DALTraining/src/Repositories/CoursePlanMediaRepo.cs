/*
 * Stages inserts, updates and deletes of course plan media rows on a training context that the
 * unit of work later saves, and serves list, id and search queries. Edit keeps the stored creation
 * date and author, then overwrites the tracked row and its Audit with the incoming values. It
 * returns the previous file name when that name changed. GetAllSearch filters by course plan code,
 * or quick-searches the text columns of the course behind the plan, and returns one page.
 */
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using DAL.Training.IRepositories;
using DAL.Training.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using SharedKernel.Global.Entities;
using SST.ArchitectureBase.IRepositories;
using SST.ExtensionMethods;
using SST.ExtensionMethods.Paging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DAL.Training.Repositories
{
    public class CoursePlanMediaRepo : ICoursePlanMediaRepo<CoursePlanMedia>
    {
        private TrainingContext _context;
        public CoursePlanMediaRepo(TrainingContext context)
        {
            _context = context;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes and forgets the context received in the constructor; later calls return early.
        /// Every repository built by the unit of work shares this context.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_context == null)
                return;

            _context.Dispose();
            _context = null;
        }
        public void Add(CoursePlanMedia entity)
        {
            _context.CoursePlanMedias.Add(entity);
        }
        /// <summary>
        /// Explicit interface version with no return value; the replaced file name from the public
        /// Edit is dropped.
        /// </summary>
        void IDomainRepository<CoursePlanMedia>.Edit(CoursePlanMedia entity)
        {
            Edit(entity);
        }
        public string Edit(CoursePlanMedia entity)
        {

            var dbCoursePlanMedia = _context.CoursePlanMedias.SingleOrDefault(c => c.CoursePlanMediaCode == entity.CoursePlanMediaCode);

            _context.Entry(dbCoursePlanMedia).Reference(p => p.Audit).Load();
            // The caller's Audit receives the stored creation date and creator, so the following
            // SetValues leaves them as they were.
            entity.Audit.CreationDate = dbCoursePlanMedia.Audit.CreationDate;
            entity.Audit.CreatedBy = dbCoursePlanMedia.Audit.CreatedBy;

            // Taken before SetValues overwrites the tracked FileName. A stored "plan.docx"
            // replaced by "new.docx" returns "plan.docx"; an unchanged name or a stored null
            // returns an empty string.
            var deletedFile = dbCoursePlanMedia.FileName != entity.FileName ? dbCoursePlanMedia.FileName ?? string.Empty : string.Empty;
            _context.Entry(dbCoursePlanMedia).CurrentValues.SetValues(entity);
            // The Audit entry is a separate tracked object, so the row's SetValues does not touch
            // it.
            _context.Entry(dbCoursePlanMedia.Audit).CurrentValues.SetValues(entity.Audit);

            return deletedFile;
        }
        public IEnumerable<CoursePlanMedia> GetAll()
        {
            return _context.CoursePlanMedias.ToList();
        }
        public PagingResult<CoursePlanMedia> GetAllSearch(SearchCoursePlanMediaDto search)
        {

            var result = _context.CoursePlanMedias.AsQueryable();

            // Blank quick search text falls through both branches and leaves the query unfiltered.
            if (search.IsQuickSearch == false)

                result = result.WhereIf(search.CoursePlanCode.HasValue, p => p.CoursePlanCode == search.CoursePlanCode);
            else if (search.IsQuickSearch && !string.IsNullOrEmpty(search.SrchQuickSearch))
                result = result.Where(p => p.CoursePlan.Course.Arabic_Name.Contains(search.SrchQuickSearch) ||
                                           p.CoursePlan.Course.Name.Contains(search.SrchQuickSearch) ||
                                           p.CoursePlan.Course.CourseInfo.Contains(search.SrchQuickSearch) ||
                                           p.CoursePlan.Course.CourseDescription.Contains(search.SrchQuickSearch) ||
                                           p.CoursePlan.Course.CourseRequirments.Contains(search.SrchQuickSearch) ||
                                           p.CoursePlan.Course.CourseContents.Contains(search.SrchQuickSearch));

            // Hands the filtered query and the request's paging settings to the paging extension.
            return result.ToPagingResult(search.PagingRequest);



        }

        public CoursePlanMedia GetById(int id)
        {
            // Yields null when the code matches no row.
            return _context.CoursePlanMedias.FirstOrDefault(x => x.CoursePlanMediaCode == id);
        }
        public void Remove(CoursePlanMedia entity)
        {
            _context.CoursePlanMedias.Remove(entity);
        }
    }
}
