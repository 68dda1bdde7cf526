/*
 * Holds profile fields for settings; unlike Profile, the customer ID here is kept as a string.
 */
namespace CyvaLio.Models
{
    public class SettingsProfileModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string CustomerId { get; set; }
    }
}
