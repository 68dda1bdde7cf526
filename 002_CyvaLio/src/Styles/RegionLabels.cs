/*
 * Chooses region-specific label text at each read from App.Identity. A member gives the alternate
 * text, usually the _Africa resource, only when Identity exists and IsAmericaCustomer() returns
 * false. Each member is recomputed on access, so it follows changes to Identity.
 */
using CyvaLio.Localization.Resources;
using CyvaLio.Utilities;

namespace CyvaLio.Styles
{
    public class RegionLabels
    {
        /// <summary>
        /// With ?. the comparison is on a bool?: a null Identity gives null, null == false is
        /// false, and so the BecomePromoter default wins; the BecomeDistributor branch needs a
        /// non-null identity reporting false.
        /// </summary>
        public static string BecomeDistributor => App.Identity?.IsAmericaCustomer() == false ? Labels.BecomeDistributor : Labels.BecomePromoter;

        public static string BecomeMember => App.Identity?.IsAmericaCustomer() == false ? Labels.BecomeMember : Labels.BecomeClubMember;

        public static string Enroll => App.Identity?.IsAmericaCustomer() == false ? Labels.Enroll_Africa : Labels.Enroll;

        public static string Enrollment => App.Identity?.IsAmericaCustomer() == false ? Labels.Enrollment_Africa : Labels.Enrollment;

        public static string QREnrollmentDescription => App.Identity?.IsAmericaCustomer() == false
                                                                ? Labels.QREnrollmentDescription_Africa
                                                                : Labels.QREnrollmentDescription;


        public static string QROption1 => App.Identity?.IsAmericaCustomer() == false ? Labels.QROption1_Africa : Labels.QROption1;

        public static string QROption2 => App.Identity?.IsAmericaCustomer() == false ? Labels.QROption2_Africa : Labels.QROption2;

        public static string QROption4 => App.Identity?.IsAmericaCustomer() == false ? Labels.QROption4_Africa : Labels.QROption4;
    }
}
