/*
 * One position a plan targets; position codes are strings, as in Position.
 */
namespace Models.Training
{
    public class CoursePlanPositionDto
    {
        public int CoursePlanPositionCode { get; set; }
        public int CoursePlanCode { get; set; }
        public string PositionCode { get; set; }
    }
}
