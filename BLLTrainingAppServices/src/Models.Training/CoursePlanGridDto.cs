/*
 * The plan fields shown in lists: number, dates, status, both capacities and the course, without
 * child lists or audit. The registration search returns this type too.
 */
namespace Models.Training
{
    public class CoursePlanGridDto
    {
        public int CoursePlanCode { get; set; }
        public int CourseCode { get; set; }
        public int CoursePlanNumber { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int Status { get; set; }
        public int Capacity { get; set; }
        public int CapacityWaitingList { get; set; }
        public CourseDto Course { get; set; }
    }
}
