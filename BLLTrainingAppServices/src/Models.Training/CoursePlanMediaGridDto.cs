/*
 * A plan media's codes, title and file name: the columns of the media list.
 */
namespace Models.Training
{
    public class CoursePlanMediaGridDto
    {
        public int CoursePlanMediaCode { get; set; }
        public int CoursePlanCode { get; set; }
        public string Title { get; set; }
        public string FileName { get; set; }
    }
}
