using Azure.Storage.Blobs;
using DAL.Training.ApplicationContext;

namespace SharedKernel.BLL
{
    /// <summary>
    /// Files in Azure blob storage: one container per plan, client and branch (e.g. "medium-12-3"),
    /// and blobs named module directory / folder / file. The connection string is
    /// AppConfiguration.AzureStorageConnectionString.
    /// </summary>
    public class AzureStorageManagement
    {
        private readonly string _containerName;
        private readonly string _moduleDirectory;

        public AzureStorageManagement(AzureServicePlanEnum plan, string moduleDirectory, int clientCode, int branchId)
        {
            _containerName = $"{plan}-{clientCode}-{branchId}".ToLowerInvariant();
            _moduleDirectory = moduleDirectory;
        }

        private BlobContainerClient Container => new BlobContainerClient(AppConfiguration.AzureStorageConnectionString, _containerName);

        private BlobClient Blob(string folderName, string fileName) => Container.GetBlobClient($"{_moduleDirectory}/{folderName}/{fileName}");

        /// <summary>
        /// Blob storage has no folders of its own: a folder is the name prefix of its blobs, so only
        /// the container is made here.
        /// </summary>
        public async Task CreateFolder(string folderName)
        {
            await Container.CreateIfNotExistsAsync();
        }

        public async Task CreateFile(string folderName, string fileName, Stream content)
        {
            await Blob(folderName, fileName).UploadAsync(content, overwrite: true);
        }

        public async Task<byte[]> ReadFile(string folderName, string fileName)
        {
            return (await Blob(folderName, fileName).DownloadContentAsync()).Value.Content.ToArray();
        }

        public async Task DeleteFile(string folderName, string fileName)
        {
            await Blob(folderName, fileName).DeleteIfExistsAsync();
        }
    }
}
