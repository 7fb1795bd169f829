/*
 * Reads and saves employee degrees for a course plan through the unit of work, mapping between
 * entities and DTOs with AutoMapper. GetAllSearch returns the stored degrees that match the
 * search. When there are none, it returns a list built from the plan's registered students, so a
 * grid can be filled before any degree is saved. Both Save overloads and Remove copy LogData onto
 * the unit of work and return the value of one Commit.
 */
using AutoMapper;
using BLL.Training._IAppServices;
using DAL.Training;
using DAL.Training.Entities;
using DAL.Training.Model;
using Models.Training;
using Models.Training.Resource;
using SST.ExtensionMethods.Paging;
using SST.Exceptions;
using SharedKernel.Global.Log;

namespace BLL.Training.AppServices;

public class CoursePlanEmployeeDegreeService : ICoursePlanEmployeeDegreeService, ILogData
{
    private readonly IMapper _mapper;
    private readonly IUnitOfWork _unitOfWork;
    public LogData LogData { get; set; }


    public CoursePlanEmployeeDegreeService(IUnitOfWork unitOfWork, IMapper mapper)
    {
        _unitOfWork = unitOfWork;
        _mapper = mapper;
    }
    public IList<CoursePlanEmployeeDegreeDto> GetAll()
    {
        var all = _unitOfWork.CoursePlanEmployeeDegreeRepository.GetAll();
        return _mapper.Map<List<CoursePlanEmployeeDegreeDto>>(all);
    }
    
    public IList<CoursePlanEmployeeDegreeDto> GetAllSearch(SearchCoursePlanEmployeeDegreeDto search)
    {
        IList<DAL.Training.Entities.CoursePlanEmployeeDegree> result = _unitOfWork.CoursePlanEmployeeDegreeRepository.GetAllSearch(search);

        // A null CoursePlanCode becomes 0 here; only registrations whose status equals Registrated
        // are kept.
        var students = _unitOfWork.CoursePlanRegistrationRepository.GetByCoursePlan(search.CoursePlanCode.GetValueOrDefault()).Where(p => p.RegistrationStatus == (int)RegistrationStatusEnum.Registrated).ToList();
        List<CoursePlanEmployeeDegreeDto> list = new List<CoursePlanEmployeeDegreeDto>(); 

        // With 3 registered students and no stored rows the result is 3 DTOs mapped from
        // registrations; once any stored row matches, only stored rows are returned.
        if (result.Count == 0)
        {
            list = _mapper.Map<List<CoursePlanEmployeeDegreeDto>>(students);
        }
        else {

            list = _mapper.Map<List<CoursePlanEmployeeDegreeDto>>(result);
        }
        return list;


    }

    /// <summary>
    /// Unknown ids throw instead of returning null.
    /// </summary>
    public CoursePlanEmployeeDegreeDto GetById(int id)
    {
        var coursePlanEmployeeDegree = _unitOfWork.CoursePlanEmployeeDegreeRepository.GetById(id);
        if (coursePlanEmployeeDegree != null)
            return _mapper.Map<CoursePlanEmployeeDegreeDto>(coursePlanEmployeeDegree);
        throw new CustomException(TrainingCommonRes.NotExistdata);
    }

    public IList<CoursePlanEmployeeDegreeDto> GetList()
    {
        var all = _unitOfWork.CoursePlanEmployeeDegreeRepository.GetAll();
        return _mapper.Map<IList<CoursePlanEmployeeDegreeDto>>(all);
    }

    public int Remove(int id)
    {
        _unitOfWork.LogData = LogData;
        var coursePlanEmployeeDegree = _unitOfWork.CoursePlanEmployeeDegreeRepository.GetById(id) ??
                                       throw new CustomException(TrainingCommonRes.NotExistdata);

        _unitOfWork.CoursePlanEmployeeDegreeRepository.Remove(coursePlanEmployeeDegree);
        return _unitOfWork.Commit();
    }

    public int Save(List<CoursePlanEmployeeDegreeDto> model)
    {
        _unitOfWork.LogData = LogData;
        var entity = _mapper.Map<List<CoursePlanEmployeeDegreeDto>, List<DAL.Training.Entities.CoursePlanEmployeeDegree>>(model);
        // Rows are split by key, e.g. keys 0, 0 and 15 give two adds and one edit, all in one
        // Commit; a negative key lands in neither list.
        _unitOfWork.CoursePlanEmployeeDegreeRepository.Add(entity.Where(p => p.CoursePlanEmployeeDegreeCode == 0).ToList());
        _unitOfWork.CoursePlanEmployeeDegreeRepository.Edit(entity.Where(p => p.CoursePlanEmployeeDegreeCode > 0).ToList());
        return _unitOfWork.Commit();
    }
    public int Save(CoursePlanEmployeeDegreeDto model, int id = 0)
    {
        _unitOfWork.LogData = LogData;
        var entity = _mapper.Map<CoursePlanEmployeeDegreeDto, CoursePlanEmployeeDegree>(model);
        if (id == 0)
        {
            _unitOfWork.CoursePlanEmployeeDegreeRepository.Add(entity);
        }
        else
        {
            // The id argument becomes the key, and Edit here takes only the entity.
            entity.CoursePlanEmployeeDegreeCode = id;
            _unitOfWork.CoursePlanEmployeeDegreeRepository.Edit(entity);
        }

        var result = _unitOfWork.Commit();
        // The entity's key after Commit is copied back so the caller can read it.
        model.CoursePlanEmployeeDegreeCode = entity.CoursePlanEmployeeDegreeCode;
        return result;
    }
}
