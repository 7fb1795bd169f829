/*
 * A department, known here only by its int key, DepartmentCode.
 */
namespace SharedKernel.Global.Entities
{
    public class Department
    {
        public int DepartmentCode { get; set; }
    }
}
