namespace DORVIBEX.APP.PRIVOTIA.Models
{
    // The list entries of a provider and of the provider search criteria; only active ones count.

    public class ProviderLanguage
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public class ProviderSpecialty
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public class ProviderLocation
    {
        public int Id { get; set; }
        public string Location { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Hours { get; set; }
        public string Phone { get; set; }
        public bool IsActive { get; set; }
    }
}
