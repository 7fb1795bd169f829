using SharedKernel.Training.Enums;

namespace Models.Training
{
    /// <summary>
    /// The registration statuses as the services name them; a registrated employee holds a seat.
    /// </summary>
    public enum RegistrationStatusEnum
    {
        Waiting = RegistrationStatus.Waiting,
        Registrated = RegistrationStatus.Basic
    }
}
