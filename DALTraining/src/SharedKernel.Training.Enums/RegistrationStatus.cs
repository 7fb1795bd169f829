namespace SharedKernel.Training.Enums
{
    /// <summary>
    /// Status of a registration: on the waiting list, or holding one of the plan's seats.
    /// </summary>
    public enum RegistrationStatus
    {
        Waiting = 0,
        Basic = 1
    }
}
