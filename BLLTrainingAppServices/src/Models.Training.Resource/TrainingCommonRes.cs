/*
 * Fixed English texts that the training services hand back as error messages and as registration
 * status labels. Each property returns the same literal on every read.
 */
namespace Models.Training.Resource
{
    /// <summary>
    /// The messages of the training services.
    /// </summary>
    public static class TrainingCommonRes
    {
        public static string NotExistdata => "No data found.";
        public static string CoursePlanWasRegistered => "Employees have registered for this course plan, so it cannot return to draft.";
        /// <summary>
        /// This text and the next end in a space, so a value appended to them stays apart from the
        /// last word.
        /// </summary>
        public static string CoursePlanPublishMaximumDate => "The last day to publish this course plan was ";
        public static string CoursePlanRegisterMaximumDate => "The last day to register for this course plan was ";
        public static string RegistrationRemovingBySameUser => "Only the user who made a registration can remove it.";
        /// <summary>
        /// Status labels are plain words for display, unlike the messages around them.
        /// </summary>
        public static string RegistrationCanceled => "Canceled";
        public static string RegistrationCoursePlanFullCapacity => "This course plan and its waiting list are full.";
        public static string CoursePlanCapacityExceeded => "This course plan has no free seat.";
        public static string RegistrationStatusRegistrated => "Registered";
        public static string RegistrationStatusWaiting => "On the waiting list";
        public static string RegistrationStatusRejected => "Rejected";
    }
}
