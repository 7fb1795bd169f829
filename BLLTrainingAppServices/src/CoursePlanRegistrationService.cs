/*
 * Handles employees' registrations onto course plans, working through the unit-of-work
 * repositories and mapping entities to DTOs with AutoMapper. Save adds a registration as Waiting
 * and commits it. It then promotes the registration to Basic while main seats remain, deletes it
 * again when the waiting list is full, and mails the employee the outcome. The write methods copy
 * the caller-supplied LogData into the unit of work, and every mail goes through
 * HelperMethods.SendMail with SendMailData. Most single and filtered reads throw CustomException
 * with NotExistdata when nothing is found.
 */
using AutoMapper;
using BLL.Training.Helper;
using DAL.Training;
using DAL.Training.Entities;
using DAL.Training.Model;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Entities;
using SharedKernel.Global.Log;
using SharedKernel.Global.SendEmailSetting;
using SharedKernel.Training.Enums;
using SST.ExtensionMethods.Paging;
using SST.Exceptions;
using Models.Training;
using Resource = Models.Training.Resource.TrainingCommonRes;
using BLL.Training._IAppServices;

namespace BLL.Training.AppServices
{
    public class CoursePlanRegistrationService : ICoursePlanRegistrationService, ILogData, ISendMailData
    {
        private readonly IMapper _mapper;
        private readonly IUnitOfWork _unitOfWork;

        /// <summary>
        /// Must be set before Remove, Save or ChangeCoursePlanRegistrationStatus. Its UserCode
        /// decides who may remove a registration and whose employee record is named as the actor in
        /// mails.
        /// </summary>
        public LogData LogData { get; set; }

        /// <summary>
        /// Passed unchanged to every HelperMethods.SendMail call in this class.
        /// </summary>
        public SendMailData SendMailData { get; set; }

        public CoursePlanRegistrationService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        #region GettersAndSetters

        /// <summary>
        /// Has no empty check, unlike GetByCoursePlan, so whatever the repository returns is mapped
        /// as it is.
        /// </summary>
        public IList<CoursePlanRegistrationDto> GetAll()
        {
            var entities = _unitOfWork.CoursePlanRegistrationRepository.GetAll();

            return _mapper.Map<List<CoursePlanRegistrationDto>>(entities);
        }

        public IList<CoursePlanRegistrationDto> GetByCoursePlan(int coursePlanCode)
        {
            var entities = _unitOfWork.CoursePlanRegistrationRepository.GetByCoursePlan(coursePlanCode);

            // A null result and an empty result are treated the same and both raise NotExistdata.
            if (entities == null || !entities.Any())
            {
                throw new CustomException(Resource.NotExistdata);
            }

            return _mapper.Map<List<CoursePlanRegistrationDto>>(entities);
        }

        public IList<EmployeeListDto> GetCoursePlanAllowedToRegisterEmployees(int coursePlanCode, int managerUserCode)
        {
            var entities = _unitOfWork.CoursePlanRepository.GetCoursePlanAllowedToRegisterEmployees(coursePlanCode, managerUserCode);

            if (entities == null || !entities.Any())
            {
                throw new CustomException(Resource.NotExistdata);
            }

            return _mapper.Map<List<EmployeeListDto>>(entities);
        }

        /// <summary>
        /// Searches course plans rather than registrations, through the plan repository's paged
        /// search, and throws when the page holds no items.
        /// </summary>
        public PagingResult<CoursePlanGridDto> GetAllSearch(SearchCoursePlanRegistrationDto search)
        {
            var entities = _unitOfWork.CoursePlanRepository.GetPagedSearch(search);

            if (entities.Items == null || !entities.Items.Any())
            {
                throw new CustomException(Resource.NotExistdata);
            }

            var result = _mapper.Map<PagingResult<CoursePlanGridDto>>(entities);
            // The cover photo URL is not mapped, so it is built for each item from its course code
            // and stored file name.
            result.Items.ForEach(p => {
                p.Course.CoverPhotoFileURL = HelperMethods.GetCourseCoverPhotoFileURL(p.CourseCode, p.Course.CoverPhotoFileName);
            });

            return result;

        }

        public CoursePlanRegistrationDto GetById(int id)
        {
            var entity = _unitOfWork.CoursePlanRegistrationRepository.GetById(id);

            if (entity != null)
            {
                return _mapper.Map<CoursePlanRegistrationDto>(entity);
            }

            throw new CustomException(Resource.NotExistdata);
        }


        /// <summary>
        /// Combines two lookups. The plan as seen by this employee supplies the DTO, and the
        /// registration row, if any, supplies the status and audit.
        /// </summary>
        public CoursePlanRegistrationDto GetCoursePlanRegistrationByEmployeeCode(int coursePlanCode, int employeeCode)
        {
            var entity = _unitOfWork.CoursePlanRegistrationRepository.GetCoursePlanRegistrationByEmployeeCode(coursePlanCode, employeeCode);
            CoursePlanEmployee coursePlanEmployee = _unitOfWork.CoursePlanRepository.GetCoursePlanForRegistrationByEmployeeCode(coursePlanCode, employeeCode);
            var dto = _mapper.Map<CoursePlanRegistrationDto>(coursePlanEmployee);
            // -1 marks "not registered", the same value Save uses for a rejected registration.
            dto.RegistrationStatus = entity == null ? -1 : entity.RegistrationStatus;
            // The null-conditional assignment skips building the URL when the mapped DTO has no
            // CoursePlan.
            dto.CoursePlan?.Course.CoverPhotoFileURL = HelperMethods.GetCourseCoverPhotoFileURL(dto.CoursePlan.CourseCode, dto.CoursePlan.Course.CoverPhotoFileName);

            // Audit data exists only when a registration row was found.
            if (entity != null)
            {
                dto.Audit = _mapper.Map<CreateModifyDto>(entity.Audit);
            }
            return dto;
        }

        public IList<CoursePlanRegistrationDto> GetList()
        {
            var entities = _unitOfWork.CoursePlanRegistrationRepository.GetAll();

            return _mapper.Map<IList<CoursePlanRegistrationDto>>(entities);
        }

        /// <summary>
        /// Deletes a registration and commits the deletion before mailing the employee a
        /// cancellation. Only the user who created the row may remove it: Audit.CreatedBy must
        /// equal LogData.UserCode.
        /// </summary>
        public int Remove(int id)
        {
            _unitOfWork.LogData = LogData;

            var entity = _unitOfWork.CoursePlanRegistrationRepository.GetById(id);

            if (entity == null)
            {
                throw new CustomException(Resource.NotExistdata);
            }

            if (entity.Audit.CreatedBy != LogData.UserCode)
            {
                throw new CustomException(Resource.RegistrationRemovingBySameUser);
            }

            _unitOfWork.CoursePlanRegistrationRepository.Remove(entity);

            var result = _unitOfWork.Commit();

            // The removed entity is still in memory, so its employee and plan codes can be read
            // after the commit.
            var employeeEntity = _unitOfWork.CommonRepo.GetEmployee(entity.EmployeeCode);

            var employeeDto = _mapper.Map<EmployeeDto>(employeeEntity);

            var actionByEmployee = _unitOfWork.CommonRepo.GetEmployeeByUser(LogData.UserCode);

            var actionByDto = _mapper.Map<EmployeeDto>(actionByEmployee);

            var coursePlan = _unitOfWork.CoursePlanRepository.GetById(entity.CoursePlanCode);

            HelperMethods.SendMail(_mapper,_unitOfWork, coursePlan, LogData.UserCode, new List<EmployeeDto> { employeeDto }, EmailTemplateTypesCode.CoursePlanRegistrationCanceled, SendMailData, actionByDto?.Name, Resource.RegistrationCanceled, false);

            return result;
        }

        /// <summary>
        /// Registers an employee on a plan and returns the summed commit counts. Each of the steps
        /// below may commit, so one call can commit up to three times (four when the rejection path
        /// also runs Remove's own commit).
        /// </summary>
        public int Save(CoursePlanRegistrationDto model)
        {
            _unitOfWork.LogData = LogData;

            var entity = _mapper.Map<CoursePlanRegistrationDto, CoursePlanRegistration>(model);

            var coursePlan = _unitOfWork.CoursePlanRepository.GetById(model.CoursePlanCode);

            // Registration closes RegisterBeforeStartDaysCount days before FromDate, with null
            // read as 0. Example: a plan starting on day 20 with a count of 5 accepts
            // registrations up to day 15 and throws from day 16, and the message carries the
            // cutoff date as yyyy-MM-dd.
            if (DateTime.Today > coursePlan.FromDate.AddDays(-1 * coursePlan.RegisterBeforeStartDaysCount.GetValueOrDefault()))
            {
                throw new CustomException(Resource.CoursePlanRegisterMaximumDate + coursePlan.FromDate.AddDays(-1 * coursePlan.RegisterBeforeStartDaysCount.GetValueOrDefault()).ToString("yyyy-MM-dd"));
            }

            entity.RegistrationStatus = (int)RegistrationStatus.Waiting;

            _unitOfWork.CoursePlanRegistrationRepository.Add(entity);

            // Committing first gives the new row its generated code. Later calls use that code,
            // and it is copied back into the caller's model.
            int result = _unitOfWork.Commit();

            model.CoursePlanRegistrationCode = entity.CoursePlanRegistrationCode;

            // The waiting count is taken before any promotion, with the new row's code passed to
            // the repository.
            var waitingCount = _unitOfWork.CoursePlanRegistrationRepository.GetCoursePlanRegistrationCount
                (model.CoursePlanCode, RegistrationStatus.Waiting, entity.CoursePlanRegistrationCode);

            SetRegistrationStatusBasic(coursePlan, entity, ref result);

            // The row stays Waiting only when the main seats are full. If the waiting list already
            // holds CapacityWaitingList rows, the new row is deleted again. Example: a waiting
            // capacity of 5 with 5 rows already waiting rejects the sixth, and so does a count
            // already above capacity.
            if (entity.RegistrationStatus != (int)RegistrationStatus.Basic && waitingCount >= coursePlan.CapacityWaitingList)
            {
                // -1 marks the registration as rejected. The mail below then reports this status,
                // and the exception after it is raised.
                entity.RegistrationStatus = -1;
                // Goes through the public Remove. That call needs the current user to be the row's
                // creator, commits on its own, and sends a cancellation mail before the received
                // mail below.
                Remove(entity.CoursePlanRegistrationCode);
                result = result + _unitOfWork.Commit();
            }

            // The mail is sent for every outcome, including a rejection, and carries the entity's
            // final status.
            SendMailWithStatus(model, entity, coursePlan, entity.Audit.CreatedBy, EmailTemplateTypesCode.CoursePlanRegistrationReceived);

            // The exception comes after the deletion and mails have already been committed and
            // sent.
            if (entity.RegistrationStatus == -1)
            {
                throw new CustomException(Resource.RegistrationCoursePlanFullCapacity);
            }

            return result;
        }

        /// <summary>
        /// Promotes the registration to Basic when the plan's main capacity is not yet reached. It
        /// adds the attendance and degree lines and commits, adding that commit's count to result.
        /// Example: with a Capacity of 20 and 19 Basic rows counted, the row is promoted; with 20
        /// counted, nothing happens and result is left as it was, which callers read as "no seat".
        /// </summary>
        private void SetRegistrationStatusBasic(CoursePlan coursePlan, CoursePlanRegistration entity,ref int result)
        {
            var basicCount = _unitOfWork.CoursePlanRegistrationRepository.GetCoursePlanRegistrationCount
                            (coursePlan.CoursePlanCode, RegistrationStatus.Basic, entity.CoursePlanRegistrationCode);
            if (basicCount < coursePlan.Capacity)
            {
                entity.RegistrationStatus = (int)RegistrationStatus.Basic;
                _unitOfWork.CoursePlanRegistrationRepository.Edit(entity);
                _unitOfWork.CoursePlanRegistrationRepository.AddAttendenaceAndDegreesLines(entity.CoursePlanCode, entity.EmployeeCode, entity.Audit);
                result = result + _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Loads the registered employee and the acting user's employee record for the mail. It
        /// copies the entity's status into the model first, so the status name in the mail reflects
        /// the final outcome.
        /// </summary>
        private void SendMailWithStatus(CoursePlanRegistrationDto model, CoursePlanRegistration entity, CoursePlan coursePlan, int actionBy, EmailTemplateTypesCode emailTemplateTypesCode)
        {
            var employeeEntity = _unitOfWork.CommonRepo.GetEmployee(entity.EmployeeCode);
            var employeeDto = _mapper.Map<EmployeeDto>(employeeEntity);

            var actionByEmployee = _unitOfWork.CommonRepo.GetEmployeeByUser(LogData.UserCode);
            var actionByEmployeeDto = _mapper.Map<EmployeeDto>(actionByEmployee);

            model.RegistrationStatus = entity.RegistrationStatus;
            HelperMethods.SendMail(_mapper,_unitOfWork, coursePlan, actionBy, new List<EmployeeDto> { employeeDto }, emailTemplateTypesCode, SendMailData, 
                actionByEmployeeDto?.Name, CoursePlanRegistrationDto.GetRegistrationStatusName(model.RegistrationStatusEnum), true);
        }

        /// <summary>
        /// Moves a waiting registration into a main seat. It returns 0 without changes or mail when
        /// the stored row is already Basic.
        /// </summary>
        public int ChangeCoursePlanRegistrationStatus(CoursePlanRegistrationDto model)
        {
            _unitOfWork.LogData = LogData;

            var entity = _mapper.Map<CoursePlanRegistrationDto, CoursePlanRegistration>(model);

            if(_unitOfWork.CoursePlanRegistrationRepository.GetById(entity.CoursePlanRegistrationCode).RegistrationStatus == (int)RegistrationStatus.Basic)
            {
                return 0;
            }

            // The plan is loaded from the model's plan code, not from the stored registration.
            var coursePlan = _unitOfWork.CoursePlanRepository.GetById(model.CoursePlanCode);

            int result = 0;
            SetRegistrationStatusBasic(coursePlan, entity, ref result);
            // A result of 0 means SetRegistrationStatusBasic found no free seat, so nothing was
            // saved.
            if (result == 0)
            {
                throw new CustomException(Resource.CoursePlanCapacityExceeded);
            }

            // The actor is the model's ModifiedBy, with null sent as 0.
            SendMailWithStatus(model, entity, coursePlan, entity.Audit.ModifiedBy.GetValueOrDefault(), EmailTemplateTypesCode.CoursePlanRegistrationStatusChanged);

            return result;
        }

        /// <summary>
        /// Counts Basic and Waiting registrations against the plan's two capacities. Rows with any
        /// other status are ignored, and a missing plan or registration list yields zeros instead
        /// of an error.
        /// </summary>
        public CoursePlanRegistrationStatisticsDto GetCoursePlanRegistrationStatistics(int coursePlanCode)
        {
            var registrations = _unitOfWork.CoursePlanRegistrationRepository.GetByCoursePlan(coursePlanCode);
            var coursePlan = _unitOfWork.CoursePlanRepository.GetById(coursePlanCode);
            var model = new CoursePlanRegistrationStatisticsDto
            {
                CapacityBasic = coursePlan?.Capacity ?? 0,
                CapacityWaitingList = coursePlan?.CapacityWaitingList ?? 0,
                CountRegistrationBasic = registrations?.Where(p => p.RegistrationStatus == (int)RegistrationStatus.Basic)?.Count() ?? 0,
                CountRegistrationWaitingList = registrations?.Where(p => p.RegistrationStatus == (int)RegistrationStatus.Waiting)?.Count() ?? 0
            };

            return model;
        }

        #endregion
    }
}
