/*
 * Declares the value sets the card model uses: field categories, field IDs that carry their
 * category, share groups, address parts and formats, card side, recognition character set, and
 * card status and origin. A name given the value of another name is an alias for the same value,
 * so a switch on either one reaches the same case.
 */
namespace WSBKernel
{
    /// <summary>
    /// Field categories. Where the callers give one slot two names, both names carry one value.
    /// </summary>
    public enum WCFieldCateID
    {
        /// <summary>
        /// Field IDs 0 to 99 map here through WSField.GetCateID, because the ID divided by
        /// FIELDS_PER_CATE is 0.
        /// </summary>
        CATE_UNKNOWN = 0,
        NAME_FIRST = 1, NameFirst = NAME_FIRST,
        NAME_MIDDLE = 2, NameMiddle = NAME_MIDDLE,
        NAME_LAST = 3, NameLast = NAME_LAST,
        ORGANIZE = 4, CO = ORGANIZE,
        ORGANIZE_KANA = 5, DE = ORGANIZE_KANA,
        TITLE = 6, JT = TITLE,
        Phone_Work = 7,
        Phone_Home = 8,
        Phone_Mobile = 9,
        Phone_Fax = 10,
        Phone_Other = 11,
        EMAIL_WORK = 12,
        EMAIL_HOME = 13,
        EMAIL_OTHER = 14,
        WEB_COMPANY = 15,
        WEB_PERSONAL = 16,
        IMS_AIM = 17,
        IMS_MSN = 18,
        IMS_Skype = 19,
        IMS_Alt_Email = 20,
        BIRTHDAY = 21,
        ANNIVERSARY = 22,
        EDU_DEGREE_DAY = 23,
        ADDR_WORK = 24,
        ADDR_HOME = 25,
        ADDR_OTHER = 26,
        NICK = 27,
        CORPORATION_NUM = 28,
        USER_DEFINE = 29
    }

    /// <summary>
    /// A field ID carries its category: the value is the category times FIELDS_PER_CATE plus the
    /// field's number within that category.
    /// </summary>
    public enum WCFieldID
    {
        /// <summary>
        /// 1 divided by FIELDS_PER_CATE is 0, so this ID falls in CATE_UNKNOWN.
        /// </summary>
        NameFull = 1,
        /// <summary>
        /// These are the first IDs of their categories: 2 times 100 gives 200 for NAME_MIDDLE, then
        /// 1700 for IMS_AIM and 2800 for CORPORATION_NUM. GetNewIDbyCate returns them when no field
        /// of the card uses them.
        /// </summary>
        NameMiddle = (int)WCFieldCateID.NAME_MIDDLE * WSField.FIELDS_PER_CATE,
        FIELD_IM_AIM = (int)WCFieldCateID.IMS_AIM * WSField.FIELDS_PER_CATE,
        RECMR_CRD_OTHER_COMPANY = (int)WCFieldCateID.CORPORATION_NUM * WSField.FIELDS_PER_CATE
    }

    /// <summary>
    /// WSCard.GetCateIDbyShareGroup maps every group except NON and UNKNOW to its categories.
    /// </summary>
    public enum SHARE_GROUP
    {
        NON = 0,
        UNKNOW = 1,
        NAME = 2, NameGroup = NAME,
        ORGANIZE = 3, Organization = ORGANIZE,
        TITLE = 4,
        PHONE = 5, _0400PHONE = PHONE,
        _0080FAX = 6,
        EMAIL = 7, GROUP_EMAIL = EMAIL, _0020EMAIL_BODY = EMAIL,
        IMS = 8, ImsGroup = IMS, _0100IM = IMS,
        TIME_BIRTHDAY_MEMO = 9, _0200DAY = TIME_BIRTHDAY_MEMO, GROUP_BIRTHDAY = TIME_BIRTHDAY_MEMO,
        ADDRESS = 10, GROUP_ADDRESS = ADDRESS,
        WEB = 11, MAIL_LINK = WEB, MAIL_ID = WEB,
        NICK = 12,
        OTHER = 13,
        USER_DEFINE = 14
    }

    /// <summary>
    /// The values follow the order of the parts in the street-first address.
    /// </summary>
    public enum AddrID
    {
        ADDR_STRET = 0, eAddrStreet = ADDR_STRET,
        ADDR_CITY = 1, eAddrCity = ADDR_CITY,
        ADDR_STATE = 2, eAddrState = ADDR_STATE,
        ADDR_ZIP = 3, eAddrZip = ADDR_ZIP,
        ADDR_COUNTRY = 4, eAddrCountry = ADDR_COUNTRY
    }

    /// <summary>
    /// The orders in which an address is spelled out: street first (western) or country first.
    /// </summary>
    public enum ADDR_FMT
    {
        STREET_FIRST = 0,
        COUNTRY_FIRST
    }

    public enum CARDSIDE
    {
        CardFront = 0,
        CardBack
    }

    public enum WRECOG_CharSet
    {
        RECOG_CHARSET_ENG = 0,
        RECOG_CHARSET_CHT,
        RECOG_CHARSET_CHSSWK
    }

    public enum CARD_USE_FOR
    {
        NORMAL = 0,
        TCPY
    }

    /// <summary>
    /// TMP_NEW is the status WSCard.CloneSameCompany gives a new card.
    /// </summary>
    public enum CARD_STATUS
    {
        NORMAL = 0,
        TMP_NEW
    }

    public enum CARD_SIDE_TYPE
    {
        NORMAL_CARD = 0
    }

    public enum CARD_CREATE_TYPE
    {
        TMPNEW = 0,
        TCPY
    }
}
