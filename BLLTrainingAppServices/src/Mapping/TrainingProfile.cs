/*
 * Registers the AutoMapper maps between the training entities and their DTOs for the services to
 * share. Read-only views such as the grid rows and the employee lists map one way. Editable DTOs
 * use ReverseMap, so the same pair also maps back before saving.
 */
using AutoMapper;
using DAL.Training.Entities;
using Models.Training;
using SharedKernel.Global.Entities;
using SST.ExtensionMethods.Paging;

namespace BLL.Training.Mapping
{
    /// <summary>
    /// The maps the training services use. Maps back to entities leave out the navigations to rows
    /// that already exist, so that saving a row never adds a copy of its plan or course.
    /// </summary>
    public class TrainingProfile : Profile
    {
        public TrainingProfile()
        {
            // An open generic map, so a PagingResult of entities becomes a PagingResult of DTOs
            // through whichever element map is registered below.
            CreateMap(typeof(PagingResult<>), typeof(PagingResult<>));
            CreateMap<CreateModify, CreateModifyDto>().ReverseMap();
            CreateMap<Employee, EmployeeDto>();
            CreateMap<Employee, EmployeeListDto>();

            CreateMap<CourseCategory, CourseCategoryDto>().ReverseMap();
            CreateMap<CourseCategory, CourseCategoryGridDto>();
            CreateMap<Course, CourseDto>();
            CreateMap<CourseMedia, CourseMediaDto>().ReverseMap();

            CreateMap<CoursePlan, CoursePlanGridDto>();
            // ForMember placed after ReverseMap configures the reverse map only, so reading a plan
            // still fills Course.
            CreateMap<CoursePlan, CoursePlanDto>().ReverseMap().ForMember(p => p.Course, o => o.Ignore());
            CreateMap<CoursePlanMedia, CoursePlanMediaDto>().ReverseMap().ForMember(p => p.CoursePlan, o => o.Ignore());
            CreateMap<CoursePlanMedia, CoursePlanMediaGridDto>();
            CreateMap<CoursePlanOutLine, CoursePlanOutLineDto>().ReverseMap();
            CreateMap<CoursePlanSession, CoursePlanSessionDto>().ReverseMap();
            CreateMap<CoursePlanSection, CoursePlanSectionDto>().ReverseMap();
            CreateMap<CoursePlanPosition, CoursePlanPositionDto>().ReverseMap();
            CreateMap<CoursePlanLevel, CoursePlanLevelDto>().ReverseMap();
            CreateMap<CoursePlanEmployee, CoursePlanEmployeeDto>().ReverseMap();

            // One-way only: an audience row can be shown as a registration, but nothing maps a
            // registration DTO back to CoursePlanEmployee.
            CreateMap<CoursePlanEmployee, CoursePlanRegistrationDto>();
            CreateMap<CoursePlanRegistration, CoursePlanRegistrationDto>().ReverseMap().ForMember(p => p.CoursePlan, o => o.Ignore());
            CreateMap<CoursePlanRegistration, CoursePlanEmployeeDegreeDto>();
            CreateMap<CoursePlanEmployeeDegree, CoursePlanEmployeeDegreeDto>().ReverseMap();
        }
    }
}
