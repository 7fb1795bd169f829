namespace Models.Training
{
    /// <summary>
    /// The course of a plan as plans show it; CoverPhotoFileURL is filled by the services.
    /// </summary>
    public class CourseDto
    {
        public int CourseCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string CoverPhotoFileName { get; set; }
        public string CoverPhotoFileURL { get; set; }
    }
}
