/*
 * Serves course categories by reading entities from the unit of work's CourseCategoryRepository
 * and turning them into DTOs with AutoMapper. GetAllSearch narrows an IQueryable by quick-search
 * text before paging it, and treats an empty page as an error. Save and Remove first copy the
 * service's LogData onto the shared unit of work, then stage the change and return the value of a
 * single Commit, so LogData should be set before either is called. A missing id or an empty page
 * raises CustomException with the not-exist-data resource message.
 */
using System.Globalization;
using System.Linq.Expressions;
using AutoMapper;
using BLL.Training._IAppServices;
using DAL.Training;
using Models.Training;
using Models.Training.Resource;
using SST.ExtensionMethods.Paging;
using SST.Exceptions;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Log;
using SST.ExtensionMethods;

namespace BLL.Training.AppServices;

public class CourseCategoryService : ICourseCategoryService, ILogData
{
    private readonly IMapper _mapper;
    private readonly IUnitOfWork _unitOfWork;
    public LogData LogData { get; set; }

    public CourseCategoryService(IUnitOfWork unitOfWork, IMapper mapper)
    {
        _unitOfWork = unitOfWork;
        _mapper = mapper;
    }

    public IList<CourseCategoryGridDto> GetAll()
    {
        var allCourseCategory = _unitOfWork.CourseCategoryRepository.GetAll();
        return _mapper.Map<List<CourseCategoryGridDto>>(allCourseCategory);
    }

    public PagingResult<CourseCategoryGridDto> GetAllSearch(QuickSearchDto search)
    {
        IQueryable<DAL.Training.Entities.CourseCategory> pagedCourseCategory = _unitOfWork.CourseCategoryRepository.GetAllQueryable();
        // The filter is applied only when quick search is on and the text is non-empty; otherwise
        // the whole table is paged.
        if (search.IsQuickSearch && !string.IsNullOrEmpty(search.SrchQuickSearch))
        {
            DateTime.TryParseExact(search.SrchQuickSearch, "yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo,
                DateTimeStyles.AdjustToUniversal, out _);
            // A category matches when either its Arabic_Name or its Name contains the text; the
            // WhereIf condition is already true inside this block.
            pagedCourseCategory = pagedCourseCategory
                .WhereIf(search.IsQuickSearch && !string.IsNullOrEmpty(search.SrchQuickSearch),
                    p => p.Arabic_Name.Contains(search.SrchQuickSearch) ||
                         p.Name.Contains(search.SrchQuickSearch)).AsQueryable();
        }

        PagingResult<DAL.Training.Entities.CourseCategory>
            courseCategoryByPaging = pagedCourseCategory.ToPagingResult<DAL.Training.Entities.CourseCategory>(search.PagingRequest);
        // No rows, for example a search with no hits or a page past the end, throws instead of
        // returning an empty result.
        if (courseCategoryByPaging.Items == null || !courseCategoryByPaging.Items.Any())
        {
            throw new CustomException(TrainingCommonRes.NotExistdata);
        }
        return _mapper.Map<PagingResult<CourseCategoryGridDto>>(courseCategoryByPaging);
    }

    public CourseCategoryDto GetById(int id)
    {
        var courseCategory = _unitOfWork.CourseCategoryRepository.GetById(id);
        if (courseCategory != null)
            return _mapper.Map<CourseCategoryDto>(courseCategory);
        throw new CustomException(TrainingCommonRes.NotExistdata);
    }

    public IList<CourseCategoryDto> GetList()
    {
        var courseCategory = _unitOfWork.CourseCategoryRepository.GetAll();
        return _mapper.Map<IList<CourseCategoryDto>>(courseCategory);
    }

    public int Remove(int id)
    {
        _unitOfWork.LogData = LogData;
        var courseCategory = _unitOfWork.CourseCategoryRepository.GetById(id) ??
                             throw new CustomException(TrainingCommonRes.NotExistdata);

        _unitOfWork.CourseCategoryRepository.Remove(courseCategory);
        return _unitOfWork.Commit();
    }

    public int Save(CourseCategoryDto model, int id = 0)
    {
        _unitOfWork.LogData = LogData;
        var entity = _mapper.Map<CourseCategoryDto, DAL.Training.Entities.CourseCategory>(model);
        if (id == 0)
        {
            _unitOfWork.CourseCategoryRepository.Add(entity);
        }
        else
        {
            // The id argument overrides any key carried in the DTO, so the edited row is the one
            // named by id.
            entity.CourseCategoryCode = id;
            _unitOfWork.CourseCategoryRepository.Edit(id, entity);
        }

        var result = _unitOfWork.Commit();
        // Copying the key back after Commit lets the caller read the key the entity holds once the
        // insert is committed.
        model.CourseCategoryCode = entity.CourseCategoryCode;
        return result;
    }
}
