namespace Models.Training
{
    /// <summary>
    /// A plan media with the bytes of its file; the file lives in the folder of the plan's course.
    /// </summary>
    public class CoursePlanMediaDto
    {
        public int CoursePlanMediaCode { get; set; }
        public int? CourseMediaCode { get; set; }
        public int CoursePlanCode { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
        public string FileName { get; set; }
        public byte[] Content { get; set; }
        public int ClientCode { get; set; }
        public int BranchId { get; set; }
        public CreateModifyDto Audit { get; set; }
        public CoursePlanGridDto CoursePlan { get; set; }
    }
}
