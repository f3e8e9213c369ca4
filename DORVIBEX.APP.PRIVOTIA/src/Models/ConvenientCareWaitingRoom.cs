namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// A convenient care waiting room for check-in; the portal sends it in the urgent care shape.
    /// </summary>
    public class ConvenientCareWaitingRoom : UrgentCareWaitingRoom
    {
    }
}
