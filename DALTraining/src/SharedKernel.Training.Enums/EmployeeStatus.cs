/*
 * Employee states stored as a byte; Active is 1, so 0 names no member.
 */
namespace SharedKernel.Training.Enums
{
    public enum EmployeeStatus : byte
    {
        Active = 1
    }
}
