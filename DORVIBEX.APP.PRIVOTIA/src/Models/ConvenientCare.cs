namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// A convenient care site; the public information endpoint sends it in the urgent care shape.
    /// </summary>
    public class ConvenientCare : UrgentCare
    {
    }
}
