/*
 * Keeps course media records in the repository and their file content either in Azure storage or
 * in a local branch folder, the choice made once in the constructor from
 * CommonRepo.GetIsAzureWorked. Every file sits under the Training module directory, in a folder
 * named by the course code padded to seven digits. SaveAsync renames uploaded content to a GUID
 * that keeps the extension, commits the record, creates the folder and writes the file. On edits
 * it also removes the replaced file unless a course plan media still names it. GetById reads the
 * content back through ReadFile when the record has a file name.
 */
using AutoMapper;
using BLL.Training._IAppServices;
using DAL.Training;
using DAL.Training.Model;
using Models.Training;
using Models.Training.Resource;
using SST.ExtensionMethods.Paging;
using SST.Exceptions;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SharedKernel.BLL;
using SharedKernel.Global.Log;

namespace BLL.Training.AppServices;

public class CourseMediaService : ICourseMediaService, ILogData
{
    /// <summary>
    /// Course codes become folder names through this format, e.g. 42 gives "0000042".
    /// </summary>
    private const string courseCodeFormat = "0000000";
    private const string moduleDirectory = "Training";
    /// <summary>
    /// Read once per instance, so reads and writes of one service use the same storage.
    /// </summary>
    private readonly bool _isAzure;
    private readonly IMapper _mapper;
    private readonly IUnitOfWork _unitOfWork;
    public LogData LogData { get; set; }

    public CourseMediaService(IUnitOfWork unitOfWork, IMapper mapper)
    {
        _unitOfWork = unitOfWork;
        _mapper = mapper;
        _isAzure = _unitOfWork.CommonRepo.GetIsAzureWorked();
    }
    public IList<CourseMediaDto> GetAll()
    {
        var allCourseMedia = _unitOfWork.CourseMediaRepository.GetAll();
        return _mapper.Map<List<CourseMediaDto>>(allCourseMedia);
    }

    public PagingResult<CourseMediaDto> GetAllSearch(SearchCourseMediaDto search)
    {
        PagingResult<DAL.Training.Entities.CourseMedia> courseMediaByPaging = _unitOfWork.CourseMediaRepository.GetAllSearch(search);
        if (courseMediaByPaging.Items == null || !courseMediaByPaging.Items.Any())
        {
            throw new CustomException(TrainingCommonRes.NotExistdata);
        }
        return _mapper.Map<PagingResult<CourseMediaDto>>(courseMediaByPaging);
    }

    public async Task<CourseMediaDto> GetById(int id, int clientCode, int branchId)
    {
        var courseMedia = _unitOfWork.CourseMediaRepository.GetById(id);
        if (courseMedia == null)
            throw new CustomException(TrainingCommonRes.NotExistdata);
        var model = _mapper.Map<CourseMediaDto>(courseMedia);
        // Records without a file name are returned with Content left as mapped, skipping the
        // storage read.
        if (!string.IsNullOrEmpty(model.FileName))
            model.Content = await ReadFile(clientCode, branchId, model);
        return model;
    }

    /// <summary>
    /// Both storage objects are built, but only the one chosen by _isAzure is used; the path is the
    /// padded course code plus FileName, with BranchFolder as the local root.
    /// </summary>
    private async Task<byte[]> ReadFile(int clientCode, int branchId, CourseMediaDto courseMedia)
    {
        var azureStorageManagement = new AzureStorageManagement(AzureServicePlanEnum.Medium, moduleDirectory,
            clientCode, branchId);
        var localStorageManagement = new LocalStorageManagement(moduleDirectory);
        byte[] content;
        if (_isAzure)
        {
            content = await azureStorageManagement.ReadFile(courseMedia.CourseCode.ToString(courseCodeFormat),
                courseMedia.FileName);
        }
        else
        {
            content = localStorageManagement.ReadFile(ApplicationContext.AppConfiguration.BranchFolder,
                courseMedia.CourseCode.ToString(courseCodeFormat), courseMedia.FileName);
        }

        return content;
    }
    public IList<CourseMediaDto> GetList()
    {

        var allCourseMedia = _unitOfWork.CourseMediaRepository.GetAll();
        return _mapper.Map<IList<CourseMediaDto>>(allCourseMedia);
    }

    public int Remove(int id)
    {
        _unitOfWork.LogData = LogData;
        var courseMedia = _unitOfWork.CourseMediaRepository.GetById(id) ??
                          throw new CustomException(TrainingCommonRes.NotExistdata);

        _unitOfWork.CourseMediaRepository.Remove(courseMedia);
        return _unitOfWork.Commit();
    }

    public async Task<int> SaveAsync(CourseMediaDto model, int id = 0)
    {
        _unitOfWork.LogData = LogData;
        // Stays empty on inserts; on edits it takes what the repository Edit returns, used below
        // as the name of the file being replaced.
        string? deletedFile = string.Empty;
        if (model.Content != null && model.Content.Any())
        {
            // Only real uploads are renamed: the new name is a GUID plus the text after the last
            // dot, so "notes.v2.pdf" becomes "<guid>.pdf", and a name with no dot such as "notes"
            // becomes "<guid>.notes".
            model.FileName = $"{Guid.NewGuid()}.{model.FileName.Split('.').LastOrDefault()}";

        }

        var entity = _mapper.Map<CourseMediaDto, DAL.Training.Entities.CourseMedia>(model);
        if (id == 0)
        {
            _unitOfWork.CourseMediaRepository.Add(entity);
        }
        else
        {
            entity.CourseMediaCode = id;
            deletedFile = _unitOfWork.CourseMediaRepository.Edit(entity);
        }

        // The record is committed before any storage call, so the storage steps run only after a
        // successful commit.
        var result = _unitOfWork.Commit();
        model.CourseMediaCode = entity.CourseMediaCode;
        if (_isAzure)
        {
            var azureStorageManagement = new AzureStorageManagement(AzureServicePlanEnum.Medium, moduleDirectory,
                model.ClientCode, model.BranchId);
            // The folder is created on every save, with or without new content.
            await azureStorageManagement.CreateFolder(model.CourseCode.ToString(courseCodeFormat) ?? "");
            if (model.Content != null)
            {
                var stream = new MemoryStream(model.Content);
                await azureStorageManagement.CreateFile(model.CourseCode.ToString(courseCodeFormat) ?? "",
                    model.FileName, stream);
                stream.Close();
            }

            // The replaced file is deleted only on edits where Edit returned a name and no course
            // plan media still refers to that name.
            if (id != 0 && deletedFile != string.Empty && !_unitOfWork.CoursePlanRepository.CheckCourseMediaFileExistsInCoursePlanMedias(deletedFile))
                await azureStorageManagement.DeleteFile(model.CourseCode.ToString(courseCodeFormat) ?? "",
                    deletedFile);
        }
        else
        {
            // Local storage mirrors the Azure branch, rooted at the configured BranchFolder.
            var localStorageManagement = new LocalStorageManagement(moduleDirectory);
            localStorageManagement.CreateFolder(ApplicationContext.AppConfiguration.BranchFolder,
                model.CourseCode.ToString(courseCodeFormat));
            if (model.Content != null)
            {
                var stream = new MemoryStream(model.Content);
                localStorageManagement.CreateFile(ApplicationContext.AppConfiguration.BranchFolder,
                    model.CourseCode.ToString(courseCodeFormat), model.FileName, stream);
                stream.Close();
            }

            if (id != 0 && deletedFile != string.Empty && !_unitOfWork.CoursePlanRepository.CheckCourseMediaFileExistsInCoursePlanMedias(deletedFile))
                localStorageManagement.DeleteFile(ApplicationContext.AppConfiguration.BranchFolder,
                    model.CourseCode.ToString(courseCodeFormat), deletedFile);
        }
        
        return result;
    }
}
