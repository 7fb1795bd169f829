/*
 * One level a plan targets, kept as a byte code like the Level entity, with descriptions in two
 * languages.
 */
namespace Models.Training
{
    public class CoursePlanLevelDto
    {
        public int CoursePlanLevelCode { get; set; }
        public int CoursePlanCode { get; set; }
        public byte LevelCode { get; set; }
        public string DescriptionAr { get; set; }
        public string DescriptionEn { get; set; }
    }
}
