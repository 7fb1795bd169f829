/*
 * Every method joins its arguments with the module directory given once at construction, so one
 * instance serves one module across branches.
 */
namespace SharedKernel.BLL
{
    /// <summary>
    /// Files on the local disk, under branch folder / module directory / folder.
    /// </summary>
    public class LocalStorageManagement
    {
        private readonly string _moduleDirectory;

        public LocalStorageManagement(string moduleDirectory)
        {
            _moduleDirectory = moduleDirectory;
        }

        public void CreateFolder(string branchFolder, string folderName)
        {
            // Also creates any missing parent folders and does nothing if the folder already
            // exists. Call it before CreateFile, which needs the folder to exist.
            Directory.CreateDirectory(Path.Combine(branchFolder, _moduleDirectory, folderName));
        }

        public void CreateFile(string branchFolder, string folderName, string fileName, Stream content)
        {
            // Overwrites any file of the same name and copies from the stream's current position.
            using (var file = File.Create(Path.Combine(branchFolder, _moduleDirectory, folderName, fileName)))
            {
                content.CopyTo(file);
            }
        }

        public byte[] ReadFile(string branchFolder, string folderName, string fileName)
        {
            return File.ReadAllBytes(Path.Combine(branchFolder, _moduleDirectory, folderName, fileName));
        }

        public void DeleteFile(string branchFolder, string folderName, string fileName)
        {
            // A missing file is no error here, but a missing folder is.
            File.Delete(Path.Combine(branchFolder, _moduleDirectory, folderName, fileName));
        }
    }
}
