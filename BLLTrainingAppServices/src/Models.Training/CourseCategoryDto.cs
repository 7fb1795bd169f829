/*
 * A course category with names in two languages and its creation and change audit.
 */
namespace Models.Training
{
    public class CourseCategoryDto
    {
        public int CourseCategoryCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public CreateModifyDto Audit { get; set; }
    }
}
