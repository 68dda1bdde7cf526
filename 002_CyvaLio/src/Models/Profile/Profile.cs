/*
 * Holds a customer's name, company, e-mail, phone and integer customer ID as plain properties.
 */
namespace CyvaLio.Models.Profile
{
    public class Profile
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Company { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public int CustomerId { get; set; }
    }
}
