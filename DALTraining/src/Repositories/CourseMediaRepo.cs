/*
 * Stages inserts, updates and deletes of course media rows on a training context, and answers
 * list, id and search queries over them. Nothing reaches the database until the unit of work
 * commits that context. Edit reloads the stored row and its Audit and keeps the original creation
 * stamp. It then copies the incoming values over the tracked row and reports the file name that
 * was replaced. GetAllSearch either filters by course code or runs a quick text search across the
 * linked course's text columns, then pages the result.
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
    public class CourseMediaRepo : ICourseMediaRepo<CourseMedia>
    {
        private TrainingContext _context;
        public CourseMediaRepo(TrainingContext context)
        {
            _context = context;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the context this repository was given and clears the field, so a second call
        /// returns early. The unit of work hands that same context instance to every repository it
        /// creates.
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
        /// <summary>
        /// Only marks the entity as Added in the change tracker; the insert happens when the unit
        /// of work calls SaveChanges.
        /// </summary>
        public void Add(CourseMedia entity)
        {
            _context.CourseMedias.Add(entity);
        }
        /// <summary>
        /// Satisfies the interface's void Edit by calling the public overload and discarding the
        /// replaced file name.
        /// </summary>
        void IDomainRepository<CourseMedia>.Edit(CourseMedia entity)
        {
            Edit(entity);
        }
        public string Edit(CourseMedia entity)
        {

            var dbCourseMedia = _context.CourseMedias.SingleOrDefault(c => c.CourseMediaCode == entity.CourseMediaCode);

            // Audit must be loaded before its creation fields are read; without it
            // dbCourseMedia.Audit is null.
            _context.Entry(dbCourseMedia).Reference(p => p.Audit).Load();
            // Copying the stored creation date and author onto the incoming entity before
            // SetValues keeps them from being overwritten by whatever the caller sent.
            entity.Audit.CreationDate = dbCourseMedia.Audit.CreationDate;
            entity.Audit.CreatedBy = dbCourseMedia.Audit.CreatedBy;

            // Computed before SetValues replaces FileName on the tracked row. A stored "a.pdf"
            // with an incoming "b.pdf" gives "a.pdf"; equal names, or a stored null, give an empty
            // string.
            var deletedFile = dbCourseMedia.FileName != entity.FileName ? dbCourseMedia.FileName ?? string.Empty : string.Empty;
            _context.Entry(dbCourseMedia).CurrentValues.SetValues(entity);
            // SetValues on the row copies only its own scalar properties, so the Audit entry is
            // updated separately.
            _context.Entry(dbCourseMedia.Audit).CurrentValues.SetValues(entity.Audit);

            return deletedFile;
        }
        public IEnumerable<CourseMedia> GetAll()
        {
            return _context.CourseMedias.ToList();

        }
        public PagingResult<CourseMedia> GetAllSearch(SearchCourseMediaDto search)
        {

            var result = _context.CourseMedias.AsQueryable();

            // A quick search with blank text matches neither branch, so every row comes back,
            // paged.
            if (search.IsQuickSearch == false)

                result = result.WhereIf(search.CourseCode.HasValue, p => p.CourseCode == search.CourseCode);
            else if (search.IsQuickSearch && !string.IsNullOrEmpty(search.SrchQuickSearch))
                result = result.Where(p => p.Course.Arabic_Name.Contains(search.SrchQuickSearch) ||
                                           p.Course.Name.Contains(search.SrchQuickSearch) ||
                                           p.Course.CourseInfo.Contains(search.SrchQuickSearch) ||
                                           p.Course.CourseDescription.Contains(search.SrchQuickSearch) ||
                                           p.Course.CourseRequirments.Contains(search.SrchQuickSearch) ||
                                           p.Course.CourseContents.Contains(search.SrchQuickSearch));

            return result.ToPagingResult(search.PagingRequest);



        }

        public CourseMedia GetById(int id)
        {
            // Returns null when no row has the given code.
            return _context.CourseMedias.FirstOrDefault(x => x.CourseMediaCode == id);
        }
        public void Remove(CourseMedia entity)
        {
            _context.CourseMedias.Remove(entity);
        }
    }
}
