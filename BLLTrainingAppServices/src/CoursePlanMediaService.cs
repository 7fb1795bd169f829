/*
 * Keeps course plan media records in the repository and their files in Azure or local storage,
 * chosen once in the constructor from CommonRepo.GetIsAzureWorked. Files go into the folder of the
 * plan's course, named by the course code padded to seven digits. CourseMediaService uses the same
 * layout, so plan media and course media of one course share a folder. SaveAsync renames uploads
 * to a GUID and commits the record. It then looks up the plan to find that folder, writes the file
 * and, on edits, deletes the replaced file unless either kind of media still names it. GetById
 * always loads the content through ReadFile.
 */
using System.Threading.Tasks;
using AutoMapper;
using BLL.Training._IAppServices;
using DAL.Training;
using DAL.Training.Entities;
using DAL.Training.Model;
using Models.Training;
using Models.Training.Resource;
using SST.ExtensionMethods.Paging;
using SST.Exceptions;
using System.IO;
using System.Linq.Expressions;
using SharedKernel.BLL;
using SharedKernel.Global.Log;

namespace BLL.Training.AppServices;

public class CoursePlanMediaService : ICoursePlanMediaService, ILogData
{
    private const string courseCodeFormat = "0000000";
    private const string moduleDirectory = "Training";
    /// <summary>
    /// Read once per instance; all storage calls of this service follow it.
    /// </summary>
    private readonly bool _isAzure;
    private readonly IMapper _mapper;
    private readonly IUnitOfWork _unitOfWork;
    public LogData LogData { get; set; }



    public CoursePlanMediaService(IUnitOfWork unitOfWork, IMapper mapper)
    {
        _unitOfWork = unitOfWork;
        _mapper = mapper;
        _isAzure = _unitOfWork.CommonRepo.GetIsAzureWorked();
    }
    public IList<CoursePlanMediaDto> GetAll()
    {
        var allCoursePlanMedia = _unitOfWork.CoursePlanMediaRepository.GetAll();
        return _mapper.Map<List<CoursePlanMediaDto>>(allCoursePlanMedia);
    }
    public PagingResult<CoursePlanMediaGridDto> GetAllSearch(SearchCoursePlanMediaDto search)
    {
        // Filtering and paging happen in the repository; an empty page throws.
        PagingResult<DAL.Training.Entities.CoursePlanMedia> coursePlanMediaByPaging = _unitOfWork.CoursePlanMediaRepository.GetAllSearch(search);
        if (coursePlanMediaByPaging.Items == null || !coursePlanMediaByPaging.Items.Any())
        {
            throw new CustomException(TrainingCommonRes.NotExistdata);
        }
        return _mapper.Map<PagingResult<CoursePlanMediaGridDto>>(coursePlanMediaByPaging);
    }

    public async Task<CoursePlanMediaDto> GetById(int id, int clientCode, int branchId)
    {
        var coursePlanMedia = _unitOfWork.CoursePlanMediaRepository.GetById(id);
        if (coursePlanMedia == null)
            throw new CustomException(TrainingCommonRes.NotExistdata);
        var model = _mapper.Map<CoursePlanMediaDto>(coursePlanMedia);
        // Content is read on every call, and ReadFile dereferences the DTO's CoursePlan, so the
        // mapping must fill it.
        model.Content = await ReadFile(clientCode, branchId, model);
        return model;
    }

    /// <summary>
    /// The folder comes from the course code of the DTO's CoursePlan, e.g. course 42 reads from
    /// "0000042"; only the storage picked by _isAzure is used.
    /// </summary>
    private async Task<byte[]> ReadFile(int clientCode, int branchId, CoursePlanMediaDto coursePlanMedia)
    {
        var azureStorageManagement = new AzureStorageManagement(AzureServicePlanEnum.Medium, moduleDirectory,
            clientCode, branchId);
        var localStorageManagement = new LocalStorageManagement(moduleDirectory);
        byte[] content;
        if (_isAzure)
        {
            content = await azureStorageManagement.ReadFile(coursePlanMedia.CoursePlan.CourseCode.ToString(courseCodeFormat),
                coursePlanMedia.FileName);
        }
        else
        {
            content = localStorageManagement.ReadFile(ApplicationContext.AppConfiguration.BranchFolder,
                coursePlanMedia.CoursePlan.CourseCode.ToString(courseCodeFormat), coursePlanMedia.FileName);
        }

        return content;
    }
    public IList<CoursePlanMediaDto> GetList()
    {
        var allCoursePlanMedia = _unitOfWork.CoursePlanMediaRepository.GetAll();
        return _mapper.Map<IList<CoursePlanMediaDto>>(allCoursePlanMedia);
    }

    public int Remove(int id)
    {
        _unitOfWork.LogData = LogData;
        var coursePlanMedia = _unitOfWork.CoursePlanMediaRepository.GetById(id) ??
                              throw new CustomException(TrainingCommonRes.NotExistdata);

        _unitOfWork.CoursePlanMediaRepository.Remove(coursePlanMedia);
        return _unitOfWork.Commit();
    }

    public async Task<int> SaveAsync(CoursePlanMediaDto model, int id = 0)
    {
        _unitOfWork.LogData = LogData;
        // Empty on inserts; on edits it receives what the repository Edit returns, the name of the
        // file being replaced.
        string? deletedFile = string.Empty;
        if (model.Content != null && model.Content.Any())
        {
            // Uploads get a GUID name keeping the text after the last dot, e.g. "slides.pptx"
            // becomes "<guid>.pptx"; without content the given name is kept.
            model.FileName = $"{Guid.NewGuid()}.{model.FileName.Split('.').LastOrDefault()}";

        }
        var entity = _mapper.Map<CoursePlanMediaDto, DAL.Training.Entities.CoursePlanMedia>(model);
        if (id == 0)
        {
            _unitOfWork.CoursePlanMediaRepository.Add(entity);
        }
        else
        {
            entity.CoursePlanMediaCode = id;
            deletedFile = _unitOfWork.CoursePlanMediaRepository.Edit(entity);
        }

        // The record is committed before the plan lookup and before any storage call.
        var result = _unitOfWork.Commit();
        model.CoursePlanMediaCode = entity.CoursePlanMediaCode;
        // The plan named by CoursePlanCode is loaded and the result is dereferenced, so the plan
        // must exist; its course code names the folder.
        int courseCode = _unitOfWork.CoursePlanRepository.GetById(model.CoursePlanCode).CourseCode;

        if (_isAzure)
        {

            var azureStorageManagement = new AzureStorageManagement(AzureServicePlanEnum.Medium, moduleDirectory,
                model.ClientCode, model.BranchId);
            // The folder is created on every save, even when no new content is sent.
            await azureStorageManagement.CreateFolder(courseCode.ToString(courseCodeFormat) ?? "");
            if (model.Content != null)
            {
                var stream = new MemoryStream(model.Content);
                await azureStorageManagement.CreateFile(courseCode.ToString(courseCodeFormat) ?? "",
                    model.FileName, stream);
                stream.Close();
            }

            // The old file is deleted only on edits and only when no other plan media, and no
            // course media, still uses that name in the shared folder.
            if (id != 0 && deletedFile != string.Empty && !_unitOfWork.CoursePlanRepository.CheckCourseMediaFileExistsInCoursePlanMedias(deletedFile)
                && !_unitOfWork.CourseRepository.CheckCoursePlanMediaFileExistsInCourseMedias(deletedFile))
                await azureStorageManagement.DeleteFile(courseCode.ToString(courseCodeFormat) ?? "",
                    deletedFile);
        }
        else
        {
            // Local storage mirrors the Azure branch, rooted at the configured BranchFolder, with
            // the same two-sided check before deleting.
            var localStorageManagement = new LocalStorageManagement(moduleDirectory);
            localStorageManagement.CreateFolder(ApplicationContext.AppConfiguration.BranchFolder,
                courseCode.ToString(courseCodeFormat));
            if (model.Content != null)
            {
                var stream = new MemoryStream(model.Content);
                localStorageManagement.CreateFile(ApplicationContext.AppConfiguration.BranchFolder,
                    courseCode.ToString(courseCodeFormat), model.FileName, stream);
                stream.Close();
            }

            if (id != 0 && deletedFile != string.Empty && !_unitOfWork.CoursePlanRepository.CheckCourseMediaFileExistsInCoursePlanMedias(deletedFile)
                && !_unitOfWork.CourseRepository.CheckCoursePlanMediaFileExistsInCourseMedias(deletedFile))
                localStorageManagement.DeleteFile(ApplicationContext.AppConfiguration.BranchFolder,
                    courseCode.ToString(courseCodeFormat), deletedFile);
        }
        
        // The return value is the Commit result; the storage steps do not change it.
        return result;
    }
}
