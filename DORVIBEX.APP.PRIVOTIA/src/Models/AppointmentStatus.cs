/*
 * Appointment states with fixed integer values; None is 3, after the three real states.
 */
namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public enum AppointmentStatus
    {
        Pending = 0,
        Canceled = 1,
        Completed = 2,

        None = 3
    }
}
