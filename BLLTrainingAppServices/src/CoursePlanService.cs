/*
 * Manages course plans: listing and searching, adding or editing, removing, and changing status,
 * all through the unit of work with AutoMapper for the DTOs. Save chooses between add and edit by
 * its id argument and points child collections at the edited plan first. ChangeCoursePlanStatus
 * checks rules for each target status, and on publishing it mails the employees the plan targets.
 * A storage flag read once in the constructor decides whether media files are read from Azure
 * storage or the local branch folder.
 */
using AutoMapper;
using BLL.Training._IAppServices;
using BLL.Training.Helper;
using DAL.Training;
using DAL.Training.Entities;
using DAL.Training.Model;
using Models.Training;
using SharedKernel.BLL;
using SharedKernel.Global.Log;
using SharedKernel.Global.SendEmailSetting;
using SharedKernel.Training.Enums;
using SST.ExtensionMethods.Paging;
using SST.Exceptions;
using Resource = Models.Training.Resource.TrainingCommonRes;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Entities;

namespace BLL.Training.AppServices
{
    public class CoursePlanService : ICoursePlanService, ILogData, ISendMailData
    {
        #region Constructors

        /// <summary>
        /// Course codes are zero-padded to seven digits to form the storage folder name, so code 42
        /// becomes "0000042".
        /// </summary>
        private const string courseCodeFormat = "0000000";

        /// <summary>
        /// Passed as the module directory to both the Azure and the local storage managers.
        /// </summary>
        private const string moduleDirectory = "Training";


        /// <summary>
        /// Read from the common repository when the service is built and fixed for its lifetime.
        /// </summary>
        private readonly bool _isAzure;

        private readonly IMapper _mapper;
        private readonly IUnitOfWork _unitOfWork;

        /// <summary>
        /// Copied into the unit of work at the start of each write method.
        /// </summary>
        public LogData LogData { get; set; }

        public SendMailData SendMailData { get; set; }

        /// <summary>
        /// Calls the repository during construction, so the unit of work must already be usable.
        /// </summary>
        public CoursePlanService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
            _isAzure = _unitOfWork.CommonRepo.GetIsAzureWorked();
        }

        #endregion

        #region GettersAndSetters

        public IList<CoursePlanGridDto> GetAll()
        {
            var entities = _unitOfWork.CoursePlanRepository.GetAll();

            return _mapper.Map<List<CoursePlanGridDto>>(entities);
        }

        /// <summary>
        /// Throws when the page holds no items. Unlike the registration service's search, it does
        /// not fill in cover photo URLs.
        /// </summary>
        public PagingResult<CoursePlanGridDto> GetPagedSearch(SearchCoursePlanDto search)
        {
            var entities = _unitOfWork.CoursePlanRepository.GetPagedSearch(search);

            if (entities.Items == null || !entities.Items.Any())
            {
                throw new CustomException(Resource.NotExistdata);
            }

            return _mapper.Map<PagingResult<CoursePlanGridDto>>(entities);
        }

        /// <summary>
        /// Has no empty check and maps whatever the search returns.
        /// </summary>
        public List<CoursePlanGridDto> GetAllSearch(SearchCoursePlanDto search)
        {
            var entities = _unitOfWork.CoursePlanRepository.GetAllSearch(search);

            return _mapper.Map<List<CoursePlanGridDto>>(entities);
        }



        /// <summary>
        /// Throws when the plan does not exist, and builds the cover photo URL because it is not
        /// mapped.
        /// </summary>
        public CoursePlanDto GetById(int id, int clientCode, int branchId)
        {

            var entity = _unitOfWork.CoursePlanRepository.GetById(id);

            if (entity == null)
            {
                throw new CustomException(Resource.NotExistdata);
            }

            CoursePlanDto model = _mapper.Map<CoursePlanDto>(entity);
            model.Course.CoverPhotoFileURL = HelperMethods.GetCourseCoverPhotoFileURL(model.CourseCode, model.Course.CoverPhotoFileName);            

            return model;
        }

        

        /// <summary>
        /// Reads a media file from the folder named after the plan's padded course code. It reads
        /// from Azure under this client and branch, or from the configured local branch folder,
        /// depending on the flag set in the constructor.
        /// </summary>
        private async Task<byte[]> ReadFile(int clientCode, int branchId, CoursePlanMediaDto courseMedia)
        {
            var azureManagement = new AzureStorageManagement(AzureServicePlanEnum.Trainingcenter, moduleDirectory, clientCode, branchId);
            var localManagement = new LocalStorageManagement(moduleDirectory);

            byte[] result = _isAzure ?
                await azureManagement.ReadFile(courseMedia.CoursePlan.CourseCode.ToString(courseCodeFormat), courseMedia.FileName) :
                localManagement.ReadFile(ApplicationContext.AppConfiguration.BranchFolder,
                    courseMedia.CoursePlan.CourseCode.ToString(courseCodeFormat), courseMedia.FileName);

            return result;
        }

        /// <summary>
        /// A null course code is passed through to the repository as it is.
        /// </summary>
        public IList<CoursePlanGridDto> GetList(int? courseCode)
        {
            var entities = _unitOfWork.CoursePlanRepository.GetByCourseCode(courseCode);

            return _mapper.Map<IList<CoursePlanGridDto>>(entities);
        }

        public int Remove(int id)
        {
            _unitOfWork.LogData = LogData;

            var entity = _unitOfWork.CoursePlanRepository.GetById(id);

            if (entity == null)
            {
                throw new CustomException(Resource.NotExistdata);
            }

            _unitOfWork.CoursePlanRepository.Remove(entity);

            return _unitOfWork.Commit();
        }

        /// <summary>
        /// With id 0 the plan is added. Otherwise the plan with that code is edited, and each child
        /// collection's CoursePlanCode is first set to id so its rows belong to that plan. Null
        /// collections are skipped. After the commit, the saved code is written back into the
        /// model, which gives the generated code after an add.
        /// </summary>
        public int Save(CoursePlanDto model, int id = 0)
        {
            _unitOfWork.LogData = LogData;

            if (id != 0)
            {
                model.CoursePlanOutLines?.ForEach(p => p.CoursePlanCode = id);
                model.CoursePlanSessions?.ForEach(p => p.CoursePlanCode = id);
                model.CoursePlanSections?.ForEach(p => p.CoursePlanCode = id);
                model.CoursePlanPositions?.ForEach(p => p.CoursePlanCode = id);
                model.CoursePlanLevels?.ForEach(p => p.CoursePlanCode = id);
                model.CoursePlanEmployees?.ForEach(p => p.CoursePlanCode = id);
            }

            var entity = _mapper.Map<CoursePlanDto, CoursePlan>(model);


            if (id == 0)
            {
                _unitOfWork.CoursePlanRepository.Add(entity);
            }
            else
            {
                entity.CoursePlanCode = id;
                _unitOfWork.CoursePlanRepository.Edit(entity);
            }

            var result = _unitOfWork.Commit();

            model.CoursePlanCode = entity.CoursePlanCode;

            return result;
        }

        /// <summary>
        /// Applies the status in the model to the stored plan, which must exist. Draft is refused
        /// once registrations exist. Published must fall within the publish window and mails the
        /// targeted employees. Cancelled has no checks. Any other status changes nothing but still
        /// commits.
        /// </summary>
        public int ChangeCoursePlanStatus(CoursePlanDto model)
        {
            _unitOfWork.LogData = LogData;

            CoursePlan entity = _mapper.Map<CoursePlanDto, CoursePlan>(model);

            var coursePlan = _unitOfWork.CoursePlanRepository.GetById(entity.CoursePlanCode) ??
                             throw new CustomException(Resource.NotExistdata);

            switch ((CoursePlanStatus)entity.Status)
            {
                case CoursePlanStatus.Draft:
                    if (coursePlan.CoursePlanRegistrations?.Any() == true)
                    {
                        throw new CustomException(Resource.CoursePlanWasRegistered);
                    }
                    _unitOfWork.CoursePlanRepository.ChangeCoursePlanStatus(entity);
                    break;
                case CoursePlanStatus.Published:

                    // Publishing closes PublishBeforeStartDaysCount days before FromDate, with
                    // null read as 0. Example: a start on day 30 with a count of 10 allows
                    // publishing up to day 20.
                    if (DateTime.Today > coursePlan.FromDate.AddDays(-1 * coursePlan.PublishBeforeStartDaysCount.GetValueOrDefault()))
                    {
                        throw new CustomException(Resource.CoursePlanPublishMaximumDate + coursePlan.FromDate.AddDays(-1 * coursePlan.PublishBeforeStartDaysCount.GetValueOrDefault()).ToString("yyyy-MM-dd"));
                    }
                    _unitOfWork.CoursePlanRepository.ChangeCoursePlanStatus(entity);

                    // Recipients are the employees matched to the plan's positions, levels and
                    // sections. The mail is sent before the commit below.
                    List<Employee> employees = _unitOfWork.CoursePlanRepository.GetEmployeesCodeByPositionsAndLevelsAndSections(entity.CoursePlanCode);
                    List<EmployeeDto> employeeDtos = _mapper.Map<List<EmployeeDto>>(employees);

                    HelperMethods.SendMail(_mapper,_unitOfWork, coursePlan, model.Audit.ModifiedBy.GetValueOrDefault(), employeeDtos, EmailTemplateTypesCode.CoursePlanPublished, SendMailData, string.Empty, string.Empty,true);
                    break;
                case CoursePlanStatus.Cancelled:
                    _unitOfWork.CoursePlanRepository.ChangeCoursePlanStatus(entity);
                    break;
            }

            // One commit covers whichever branch ran.
            return _unitOfWork.Commit();
        }

        public int GetNextCoursePlanNumber()
        {
            return _unitOfWork.CoursePlanRepository.GetNextCoursePlanNumber();
        }

        /// <summary>
        /// Filters by course code and status through the unpaged search. Unlike GetAllSearch, it
        /// throws when nothing matches.
        /// </summary>
        public List<CoursePlanGridDto> GetByStatus(int? courseCode,CoursePlanStatus coursePlanStatus)
        {
            var entities = _unitOfWork.CoursePlanRepository.GetAllSearch(new SearchCoursePlanDto
            {
                CourseCode = courseCode,
                Status = (int)coursePlanStatus,
            });

            if (entities == null || !entities.Any())
            {
                throw new CustomException(Resource.NotExistdata);

            }
            return _mapper.Map<List<CoursePlanGridDto>>(entities);
        }

        public int GetCoursePlanAllowedToRegisterEmployeesCount(int employeeCode)
        {
            return _unitOfWork.CoursePlanRepository.GetCoursePlanAllowedToRegisterEmployeesCount(employeeCode);
        }
        #endregion
    }
}
