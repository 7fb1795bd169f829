namespace SharedKernel.Training.Enums
{
    /// <summary>
    /// Status of a course plan; publishing a plan approves it for registration.
    /// </summary>
    public enum CoursePlanStatus
    {
        Draft = 0,
        Published = 1,
        Approved = Published,
        Cancelled = 3
    }
}
