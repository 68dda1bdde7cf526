/*
 * Holds a phone contact's names, mobile and main phone numbers and e-mail as plain settable
 * properties for calling a contact.
 */
using System;

namespace CyvaLio.Models
{
    /// <summary>
    /// Object used to call mobile contacts
    /// </summary>
    public class MobileContactModel
    {
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MobilePhone { get; set; }
        public string MainPhone { get; set; }
        public string EMail { get; set; }
    }
}
