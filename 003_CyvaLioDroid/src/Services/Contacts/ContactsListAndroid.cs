/*
 * Builds a list of device contacts after obtaining the contacts read permission. If needed,
 * GetContacts requests the permission and polls a static flag until OnPermissionResult clears it
 * for the matching request code. A denial yields an empty list. ReadContacts then queries phone
 * rows and email rows separately through GetUserInfo and joins them by contact id, giving one
 * model per contact with at least one phone number.
 */
using AndroidX.Core.App;
using AndroidX.Core.Content;
using CyvaLio.Models;
using CyvaLio.Services.MobileContacts;
using Plugin.CurrentActivity;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using Application = Android.App.Application;
using Permission = Android.Content.PM.Permission;
using System.Diagnostics;
using Android.Provider;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Services.Contacts.ContactsListAndroid))]
namespace CyvaLio.Droid.Services.Contacts
{
    /// <summary>
    /// One row from a contacts data query: two column values and the owning contact id, whose
    /// meaning depends on the columns GetUserInfo was asked for.
    /// </summary>
    internal class EntityUserData
    {
        public string Data1 { get; set; }
        public string Data2 { get; set; }
        public string ID { get; set; }
    }
    public class ContactsListAndroid : IContactsList
    {
        public static int VerificationID = 444;
        private static bool isWaitingResponse = false;
        public async Task<List<MobileContactModel>> GetContacts()
        {
            if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.AppContext, "android.permission.READ_CONTACTS") != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, new String[] { "android.permission.READ_CONTACTS" }, VerificationID);
                isWaitingResponse = true;
                while (isWaitingResponse)
                {
                    await Task.Delay(100);
                }
                // OnPermissionResult ignores the grant results, so the permission is checked again
                // to tell a grant from a denial.
                if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.AppContext, "android.permission.READ_CONTACTS") != Permission.Granted)
                {
                    return new List<MobileContactModel>();
                }
            }
            return ReadContacts();
        }

        public static void OnPermissionResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode == VerificationID)
            {
                isWaitingResponse = false;
            }
        }

        private List<MobileContactModel> ReadContacts()
        {
            List<MobileContactModel> mobileContacts = new List<MobileContactModel>();
            // Phone rows carry the display name in Data1 and the number in Data2; email rows carry
            // the address in both.
            var userPhone = GetUserInfo(ContactsContract.CommonDataKinds.Phone.ContentUri, ContactsContract.Contacts.InterfaceConsts.DisplayName, ContactsContract.Data.InterfaceConsts.Data1, "contact_id").ToList();
            var userMail = GetUserInfo(ContactsContract.CommonDataKinds.Email.ContentUri, ContactsContract.Data.InterfaceConsts.Data1, ContactsContract.Data.InterfaceConsts.Data1, "contact_id").ToList();
            // One pass per distinct contact id, in the order phone rows arrive. For a contact with
            // phones A, B, C and emails x, y, MainPhone is A, MobilePhone is B and EMail is x; C
            // and y are dropped. Contacts with an email but no phone never appear.
            foreach (var elem in userPhone.GroupBy(e => e.ID).Select(g => g.First()).ToList())
            {
                List<EntityUserData> phones = userPhone.Where(phone => phone.ID == elem.ID).ToList();
                List<EntityUserData> userMailTmp = userMail.Where(mailUser => mailUser.ID == elem.ID).ToList();
                string mobileName = phones[0].Data1;
                string mobilePhone = phones[0].Data2;
                // Empty strings, not null, stand for a missing second phone or email.
                string mobileSecondPhone = phones.Count > 1 ? phones[1].Data2 : "";
                string mobileMail = userMailTmp.Count > 0 ? userMailTmp[0].Data1 : "";
                mobileContacts.Add(new MobileContactModel
                {
                    DisplayName = mobileName,
                    FirstName = mobileName,
                    MainPhone = mobilePhone,
                    MobilePhone = mobileSecondPhone,
                    EMail = mobileMail
                });
            }
            return mobileContacts;
        }

        private List<EntityUserData> GetUserInfo(Android.Net.Uri uri, string data1Column, string data2Column, string idColumn)
        {
            List<EntityUserData> entityUserData = new List<EntityUserData>();
            // A null projection returns every column; the using block closes the cursor.
            using (var phoneCursor = Application.Context.ContentResolver.Query(uri, null, null, null, null))
            {
                if (phoneCursor != null)
                {
                    while (phoneCursor.MoveToNext())
                    {
                        // Any row whose column read throws is skipped, and reading continues with
                        // the next row.
                        try
                        {
                            entityUserData.Add(new EntityUserData
                            {
                                Data1 = phoneCursor.GetString(phoneCursor.GetColumnIndex(data1Column)),
                                Data2 = phoneCursor.GetString(phoneCursor.GetColumnIndex(data2Column)),
                                ID = phoneCursor.GetString(phoneCursor.GetColumnIndex(idColumn))
                            });
                        }
                        catch (Exception) { }
                    }
                }
            }
            return entityUserData;
        }
    }
}
