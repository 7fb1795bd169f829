/*
 * A notification row, keyed by NotificationCode and added through the common repository.
 */
namespace SharedKernel.Global.Entities
{
    public class Notification
    {
        public int NotificationCode { get; set; }
    }
}
