// Stand-in for Aspose.Email (paid, not served by any registry): MapiContact, the contact item that
// MapiMessage.ToMapiMessageItem makes from an IPM.Contact message. Plain property sets, read by the program;
// every sub-object is there from the start, every string is null until set.
namespace Aspose.Email.Mapi
{
    public class MapiContact : MapiMessageItemBase
    {
        public MapiContact()
        {
            NameInfo = new MapiContactNamePropertySet();
            ProfessionalInfo = new MapiContactProfessionalPropertySet();
            PersonalInfo = new MapiContactPersonalInfoPropertySet();
            PhysicalAddresses = new MapiContactPhysicalAddressPropertySet();
            ElectronicAddresses = new MapiContactElectronicAddressPropertySet();
            Telephones = new MapiContactTelephonePropertySet();
        }

        public MapiContactNamePropertySet NameInfo { get; private set; }

        public MapiContactProfessionalPropertySet ProfessionalInfo { get; private set; }

        public MapiContactPersonalInfoPropertySet PersonalInfo { get; private set; }

        public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; private set; }

        public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; private set; }

        public MapiContactTelephonePropertySet Telephones { get; private set; }
    }

    public class MapiContactNamePropertySet
    {
        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string Surname { get; set; }
        public string Initials { get; set; }
        public string Nickname { get; set; }
    }

    public class MapiContactProfessionalPropertySet
    {
        public string CompanyName { get; set; }
        public string DepartmentName { get; set; }
        public string ManagerName { get; set; }
        public string OfficeLocation { get; set; }
        public string Profession { get; set; }
        public string Title { get; set; }
        public string Assistant { get; set; }
    }

    public class MapiContactPersonalInfoPropertySet
    {
        public string PersonalHomePage { get; set; }
        public string BusinessHomePage { get; set; }
        public string SpouseName { get; set; }
    }

    public class MapiContactPhysicalAddress
    {
        public string Address { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string StateOrProvince { get; set; }
        public string PostalCode { get; set; }
        public string PostOfficeBox { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
    }

    public class MapiContactPhysicalAddressPropertySet
    {
        public MapiContactPhysicalAddressPropertySet()
        {
            HomeAddress = new MapiContactPhysicalAddress();
            WorkAddress = new MapiContactPhysicalAddress();
            OtherAddress = new MapiContactPhysicalAddress();
        }

        public MapiContactPhysicalAddress HomeAddress { get; private set; }

        public MapiContactPhysicalAddress WorkAddress { get; private set; }

        public MapiContactPhysicalAddress OtherAddress { get; private set; }
    }

    public class MapiContactElectronicAddress
    {
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
        public string FaxNumber { get; set; }
    }

    public class MapiContactElectronicAddressPropertySet
    {
        public MapiContactElectronicAddressPropertySet()
        {
            Email1 = new MapiContactElectronicAddress();
            Email2 = new MapiContactElectronicAddress();
            Email3 = new MapiContactElectronicAddress();
            HomeFax = new MapiContactElectronicAddress();
            BusinessFax = new MapiContactElectronicAddress();
        }

        public MapiContactElectronicAddress Email1 { get; private set; }

        public MapiContactElectronicAddress Email2 { get; private set; }

        public MapiContactElectronicAddress Email3 { get; private set; }

        public MapiContactElectronicAddress HomeFax { get; private set; }

        public MapiContactElectronicAddress BusinessFax { get; private set; }
    }

    public class MapiContactTelephonePropertySet
    {
        public string AssistantTelephoneNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string IsdnNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string PagerTelephoneNumber { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string TelexNumber { get; set; }
        public string TtyTddPhoneNumber { get; set; }
    }
}
