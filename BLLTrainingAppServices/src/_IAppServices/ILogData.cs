using SharedKernel.Global.Log;

namespace BLL.Training._IAppServices
{
    /// <summary>
    /// A service whose commits are audited with the LogData that the caller sets.
    /// </summary>
    public interface ILogData
    {
        LogData LogData { get; set; }
    }
}
