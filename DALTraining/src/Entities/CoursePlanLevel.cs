/*
 * Links a course plan to a shared level through a byte LevelCode, with its own Arabic and English
 * description text for that link.
 */
namespace DAL.Training.Entities
{
    public class CoursePlanLevel
    {
        public int CoursePlanLevelCode { get; set; }
        public int CoursePlanCode { get; set; }
        public byte LevelCode { get; set; }
        public string DescriptionAr { get; set; }
        public string DescriptionEn { get; set; }


        public virtual CoursePlan CoursePlan { get; set; }
        public virtual SharedKernel.Global.Entities.Level Level { get; set; }
    }
}
