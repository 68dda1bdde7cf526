namespace Solnenia_MobileApiModels.Shared
{
    public enum EnvironmentType
    {
        Undefined,
        Unknown,
        Production,
        Staging,
        Development
    }

    public enum StatusReply
    {
        Success,
        Failed,
        Unauthorized,
        Deprecated
    }

    public enum SilentLoginAction
    {
        Store,
        WebOffice
    }

    public enum PeriodTime
    {
        Next,
        OnePeriodOnly,
        AllPrevious,
        ThreePrevious,
        SixPrevious,
        TwelvePrevious
    }

    public enum TitlesView
    {
        AllTitles,
        ManagerAsHighest,
        ManagerAsLowest,
        DirectorAsLowest,
        SeniorDirectorAsLowest
    }

    public enum LevelType
    {
        Personal,
        Team,
        All
    }

    /// <summary>
    /// Primary and Secondary have the values of AccountCreditCardType.Primary and Secondary, so
    /// a card type stored as int casts between the two.
    /// </summary>
    public enum PaymentMethodType
    {
        NONE = 0,
        Primary = 1,
        Secondary = 2,
        NewCreditCardInfo,
        PrimaryCreditCard,
        AlternateCreditCard,
        PrimaryBankAccount,
        ECheckInfo
    }

    public enum AccountCreditCardType
    {
        New = 0,
        Primary = 1,
        Secondary = 2
    }

    /// <summary>
    /// A payment method's type is one above the server's payment type ID of the auto orders it
    /// pays: 1 primary card, 2 bank account.
    /// </summary>
    public enum AutoOrderPaymentType
    {
        NewCreditCard = 1,
        PrimaryCreditCard = 2,
        ACH = 3
    }

    public enum AddressType
    {
        Main,
        Mail,
        Other,
        Shipping
    }

    public enum EnrollmentType
    {
        Distributor,
        Member,
        Autopool
    }

    public enum PayableType
    {
        None,
        Check,
        DirectDeposit
    }

    public enum DepositAccountType
    {
        Checking,
        Savings
    }
}
