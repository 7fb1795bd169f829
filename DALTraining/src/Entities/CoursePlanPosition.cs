/*
 * Links a course plan to a shared position; unlike the integer codes elsewhere, PositionCode is a
 * string key.
 */
namespace DAL.Training.Entities
{
    public class CoursePlanPosition 
    {
        public int CoursePlanPositionCode { get; set; }
        public int CoursePlanCode { get; set; }
        public string PositionCode { get; set; }

        public virtual CoursePlan CoursePlan { get; set; }
        public virtual SharedKernel.Global.Entities.Position Position { get; set; }
    }
}
