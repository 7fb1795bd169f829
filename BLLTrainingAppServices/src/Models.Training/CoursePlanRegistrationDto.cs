using Models.Training.Resource;

namespace Models.Training
{
    /// <summary>
    /// An employee's registration for a plan; RegistrationStatus is -1 when the employee is not
    /// registered or was turned away because the plan is full.
    /// </summary>
    public class CoursePlanRegistrationDto
    {
        public int CoursePlanRegistrationCode { get; set; }
        public int CoursePlanCode { get; set; }
        public int EmployeeCode { get; set; }
        public int RegistrationStatus { get; set; }
        public RegistrationStatusEnum RegistrationStatusEnum => (RegistrationStatusEnum)RegistrationStatus;

        public CreateModifyDto Audit { get; set; }
        public CoursePlanGridDto CoursePlan { get; set; }

        public static string GetRegistrationStatusName(RegistrationStatusEnum registrationStatus)
        {
            switch (registrationStatus)
            {
                case RegistrationStatusEnum.Registrated:
                    return TrainingCommonRes.RegistrationStatusRegistrated;
                case RegistrationStatusEnum.Waiting:
                    return TrainingCommonRes.RegistrationStatusWaiting;
                default:
                    return TrainingCommonRes.RegistrationStatusRejected;
            }
        }
    }
}
