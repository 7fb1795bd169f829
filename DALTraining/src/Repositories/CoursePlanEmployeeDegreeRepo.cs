/*
 * Stages inserts, updates and deletes of employee degree rows for course plans on a training
 * context, which the unit of work later saves. Both Edit overloads follow the same steps. Each
 * fetches the tracked row by its code, loads its Audit and carries the stored creation date and
 * author onto the incoming entity. It then copies the incoming values over the row and its Audit.
 * The list overload fetches all matching rows in one query before that loop. GetAllSearch returns
 * rows for one course plan as a materialised list, without paging.
 */
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using DAL.Training.IRepositories;
using DAL.Training.Model;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

using SharedKernel.Global.Entities;
using SST.ArchitectureBase.IRepositories;
using SST.ExtensionMethods;


namespace DAL.Training.Repositories
{
    public class CoursePlanEmployeeDegreeRepo : ICoursePlanEmployeeDegreeRepo<CoursePlanEmployeeDegree>
    {
        private TrainingContext _context;
        public CoursePlanEmployeeDegreeRepo(TrainingContext context)
        {
            _context = context;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the context passed to the constructor and clears the field so a repeat call
        /// returns early. The unit of work passes this same context to all its repositories.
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
        public void Add(CoursePlanEmployeeDegree entity)
        {
            _context.CoursePlanEmployeeDegrees.Add(entity);
        }

        /// <summary>
        /// AddRange marks every entity in the list as Added; an empty list stages nothing.
        /// </summary>
        public void Add(List<CoursePlanEmployeeDegree> entities)
        {
            _context.CoursePlanEmployeeDegrees.AddRange(entities);
        }

        public void Edit(List<CoursePlanEmployeeDegree> entities)
        {
            // One query fetches the stored rows whose codes appear in the incoming list; the
            // Contains over a local list is sent to the database as an IN filter. Incoming
            // entities whose code has no stored row are skipped, because the loop walks the stored
            // rows.
            var dbUpdatedEntities =  _context.CoursePlanEmployeeDegrees.Where(c => entities.Select(p => p.CoursePlanEmployeeDegreeCode).Contains(c.CoursePlanEmployeeDegreeCode)).ToList();
            dbUpdatedEntities.ForEach(dbCoursePlanEmployeeDegree =>
            {
                // If the list holds the same code twice, only its first occurrence is applied.
                var entity = entities.FirstOrDefault(c => c.CoursePlanEmployeeDegreeCode == dbCoursePlanEmployeeDegree.CoursePlanEmployeeDegreeCode);

                // Loads this row's Audit with its own query, so a list matching n stored rows
                // costs n extra round trips.
                _context.Entry(dbCoursePlanEmployeeDegree).Reference(p => p.Audit).Load();

                // Keeps the stored creation stamp, so the SetValues below writes it back
                // unchanged.
                entity.Audit.CreationDate = dbCoursePlanEmployeeDegree.Audit.CreationDate;
                entity.Audit.CreatedBy = dbCoursePlanEmployeeDegree.Audit.CreatedBy;

                // SetValues copies scalar properties only, hence the separate Audit update on the
                // next line.
                _context.Entry(dbCoursePlanEmployeeDegree).CurrentValues.SetValues(entity);
                _context.Entry(dbCoursePlanEmployeeDegree.Audit).CurrentValues.SetValues(entity.Audit);
            });

        }

        /// <summary>
        /// Same steps as the list overload for one entity, with the row fetched by SingleOrDefault.
        /// </summary>
        public void Edit(CoursePlanEmployeeDegree entity)
        {
            var dbCoursePlanEmployeeDegree = _context.CoursePlanEmployeeDegrees.SingleOrDefault(c => c.CoursePlanEmployeeDegreeCode == entity.CoursePlanEmployeeDegreeCode);

            _context.Entry(dbCoursePlanEmployeeDegree).Reference(p => p.Audit).Load();

            entity.Audit.CreationDate = dbCoursePlanEmployeeDegree.Audit.CreationDate;
            entity.Audit.CreatedBy = dbCoursePlanEmployeeDegree.Audit.CreatedBy;

            _context.Entry(dbCoursePlanEmployeeDegree).CurrentValues.SetValues(entity);
            _context.Entry(dbCoursePlanEmployeeDegree.Audit).CurrentValues.SetValues(entity.Audit);

        }

        public IEnumerable<CoursePlanEmployeeDegree> GetAll()
        {
            return _context.CoursePlanEmployeeDegrees.ToList();

        }

        public IList<CoursePlanEmployeeDegree> GetAllSearch(SearchCoursePlanEmployeeDegreeDto search)
        {
            // The first call pairs the plan filter with a present CoursePlanCode. The second pairs
            // a predicate that is false for every row with a missing CoursePlanCode.
            return _context.CoursePlanEmployeeDegrees.AsQueryable()
                                                     .WhereIf(search.CoursePlanCode.HasValue, p => p.CoursePlanCode == search.CoursePlanCode)
                                                     .WhereIf(!search.CoursePlanCode.HasValue, p => false)
                                                     .ToList()
                ;


        }


        public CoursePlanEmployeeDegree GetById(int id)
        {
            // Returns null when no row carries the given code.
            return _context.CoursePlanEmployeeDegrees.FirstOrDefault(x => x.CoursePlanEmployeeDegreeCode == id);
        }
        public void Remove(CoursePlanEmployeeDegree entity)
        {
            // Marks the row Deleted; it is removed only when the unit of work saves.
            _context.CoursePlanEmployeeDegrees.Remove(entity);
        }

    }
}
