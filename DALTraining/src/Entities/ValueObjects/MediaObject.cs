namespace DAL.Training.Entities.ValueObjects
{
    /// <summary>
    /// The fields a media item has, whether it belongs to a course or to a plan.
    /// </summary>
    public class MediaObject
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
        public string FileName { get; set; }
    }
}
