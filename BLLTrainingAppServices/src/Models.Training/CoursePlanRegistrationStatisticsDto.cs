/*
 * A plan's seat and waiting-list capacities next to the registrations counted against each.
 */
namespace Models.Training
{
    public class CoursePlanRegistrationStatisticsDto
    {
        public int CapacityBasic { get; set; }
        public int CapacityWaitingList { get; set; }
        public int CountRegistrationBasic { get; set; }
        public int CountRegistrationWaitingList { get; set; }
    }
}
