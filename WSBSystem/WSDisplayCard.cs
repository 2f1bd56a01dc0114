/*
 * Turns kernel enum values into fixed English labels for categories, share groups, fields and
 * address parts, each through a switch with a fallback. FieldName reuses CateName by asking
 * WSField.GetCateID for a field's category, so field labels stay in step with category labels.
 */
using WSBKernel;

namespace WSBSystem
{
    /// <summary>
    /// English display names of categories, groups, fields and address parts. The names are unique
    /// within a group, since the combos map a name back to its category.
    /// </summary>
    public class WSDisplayCard
    {
        /// <summary>
        /// Any category without a case reads "Unknown", so a missing case shows up as that label
        /// rather than as an error.
        /// </summary>
        public string CateName(WCFieldCateID cate)
        {
            switch (cate)
            {
                case WCFieldCateID.NAME_FIRST: return "First Name";
                case WCFieldCateID.NAME_MIDDLE: return "Middle Name";
                case WCFieldCateID.NAME_LAST: return "Last Name";
                case WCFieldCateID.ORGANIZE: return "Company";
                case WCFieldCateID.ORGANIZE_KANA: return "Department";
                case WCFieldCateID.TITLE: return "Position";
                case WCFieldCateID.Phone_Work: return "Work Phone";
                case WCFieldCateID.Phone_Home: return "Home Phone";
                case WCFieldCateID.Phone_Mobile: return "Mobile";
                case WCFieldCateID.Phone_Fax: return "Fax";
                case WCFieldCateID.Phone_Other: return "Other Phone";
                case WCFieldCateID.EMAIL_WORK: return "Work E-mail";
                case WCFieldCateID.EMAIL_HOME: return "Home E-mail";
                case WCFieldCateID.EMAIL_OTHER: return "Other E-mail";
                case WCFieldCateID.WEB_COMPANY: return "Company Web";
                case WCFieldCateID.WEB_PERSONAL: return "Personal Web";
                case WCFieldCateID.IMS_AIM: return "AIM";
                case WCFieldCateID.IMS_MSN: return "MSN";
                case WCFieldCateID.IMS_Skype: return "Skype";
                case WCFieldCateID.IMS_Alt_Email: return "Other IM";
                case WCFieldCateID.BIRTHDAY: return "Birthday";
                case WCFieldCateID.ANNIVERSARY: return "Anniversary";
                case WCFieldCateID.EDU_DEGREE_DAY: return "Degree Day";
                case WCFieldCateID.ADDR_WORK: return "Work Address";
                case WCFieldCateID.ADDR_HOME: return "Home Address";
                case WCFieldCateID.ADDR_OTHER: return "Other Address";
                case WCFieldCateID.NICK: return "Nickname";
                case WCFieldCateID.CORPORATION_NUM: return "Corporation No.";
                case WCFieldCateID.USER_DEFINE: return "User Defined";
                // CateName never returns null or an empty string, so callers can show its result
                // directly.
                default: return "Unknown";
            }
        }

        /// <summary>
        /// Unlike CateName, an unlisted group falls back to an empty string.
        /// </summary>
        public string GroupName(SHARE_GROUP group)
        {
            switch (group)
            {
                case SHARE_GROUP.NAME: return "Name";
                case SHARE_GROUP.ORGANIZE: return "Organization";
                // TITLE reads "Position" here and in CateName, so the group label and its category
                // label match.
                case SHARE_GROUP.TITLE: return "Position";
                case SHARE_GROUP.PHONE: return "Phone";
                case SHARE_GROUP._0080FAX: return "Fax";
                case SHARE_GROUP.EMAIL: return "E-mail";
                case SHARE_GROUP.IMS: return "IM";
                case SHARE_GROUP.TIME_BIRTHDAY_MEMO: return "Dates";
                case SHARE_GROUP.ADDRESS: return "Address";
                case SHARE_GROUP.WEB: return "Web";
                case SHARE_GROUP.NICK: return "Nickname";
                case SHARE_GROUP.OTHER: return "Other";
                case SHARE_GROUP.USER_DEFINE: return "User Defined";
                default: return "";
            }
        }

        /// <summary>
        /// The full name has a name of its own; every other field is named by its category.
        /// </summary>
        public string FieldName(WCFieldID fieldID)
        {
            // Every field of one category shares that category's label: two fields whose GetCateID
            // gives Phone_Work both read "Work Phone".
            return fieldID == WCFieldID.NameFull ? "Full Name" : CateName(WSField.GetCateID(fieldID));
        }

        /// <summary>
        /// The default branch stands in for a Country case: any AddrID other than the four listed
        /// reads "Country".
        /// </summary>
        public string AddrName(AddrID addrID)
        {
            switch (addrID)
            {
                case AddrID.ADDR_STRET: return "Street";
                case AddrID.ADDR_CITY: return "City";
                case AddrID.ADDR_STATE: return "State";
                case AddrID.ADDR_ZIP: return "Zip";
                default: return "Country";
            }
        }
    }
}
