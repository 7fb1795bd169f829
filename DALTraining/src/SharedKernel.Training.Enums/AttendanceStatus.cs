/*
 * Attendance states stored as a byte; Absent is the zero value, so an unset value reads as Absent.
 */
namespace SharedKernel.Training.Enums
{
    public enum AttendanceStatus : byte
    {
        Absent = 0
    }
}
