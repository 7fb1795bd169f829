namespace SharedKernel.BLL
{
    /// <summary>
    /// The storage plan a module's files are kept under; each plan has its own containers.
    /// </summary>
    public enum AzureServicePlanEnum
    {
        Medium,
        Trainingcenter
    }
}
