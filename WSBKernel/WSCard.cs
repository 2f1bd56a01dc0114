/*
 * Models one business card and copies it. Header values sit in properties, names and organizations
 * in group lists, other values in field lists, and image paths in a dictionary keyed by image
 * type. Clone and UpdateCard build deep copies by cloning each group and field. GetNewIDbyCate
 * scans every field of the card to hand out an unused field ID in a category, and
 * GetCateIDbyShareGroup maps a share group to its categories.
 */
using System;
using System.Collections.Generic;

namespace WSBKernel
{
    /// <summary>
    /// One business card: its name and organization groups, its field lists and its images.
    /// </summary>
    public class WSCard
    {
        public enum CardImageType
        {
            Logo = 0,
            Front,
            Back
        }

        public const int MAX_USERDEFINE = 5;

        /// <summary>
        /// One path per image type. UpdateCard replaces this whole dictionary with a copy of the
        /// other card's, so a card and its copy do not share it.
        /// </summary>
        private Dictionary<CardImageType, string> m_Images = new Dictionary<CardImageType, string>();

        /// <summary>
        /// Every group and field list starts empty, CorprationNum stays null, and the modify time
        /// is stamped with the local time now.
        /// </summary>
        public WSCard(CARD_USE_FOR useFor, int iCategoryID, string strLabel, CARD_STATUS status, CARD_SIDE_TYPE sideType, CARD_CREATE_TYPE createType)
        {
            UserFor = useFor;
            CategoryID = iCategoryID;
            Label = strLabel;
            CardStauts = status;
            SideType = sideType;
            CreateType = createType;
            LastModifytime = DateTime.Now;
        }

        #region Card information
        /// <summary>
        /// Given by the system when it adds the card; 0 until then.
        /// </summary>
        public int CardID { get; set; }
        public int CategoryID { get; set; }
        public string Label { get; set; }
        public CARD_USE_FOR UserFor { get; set; }
        public CARD_STATUS CardStauts { get; set; }
        public CARD_SIDE_TYPE SideType { get; set; }
        public CARD_CREATE_TYPE CreateType { get; set; }
        public DateTime LastModifytime { get; set; }
        #endregion

        #region Groups and fields
        /// <summary>
        /// The number passed is the list's MaxCount: three name or organization groups, eight
        /// phones, four of most other kinds and MAX_USERDEFINE user fields.
        /// </summary>
        public WSGroupList<WSNameGroup> Name { get; private set; } = new WSGroupList<WSNameGroup>(3);
        public WSGroupList<WSGroup> Organization { get; private set; } = new WSGroupList<WSGroup>(3);
        public WSFieldList Phone { get; private set; } = new WSFieldList(8);
        public WSFieldList EMail { get; private set; } = new WSFieldList(4);
        public WSFieldList Web { get; private set; } = new WSFieldList(4);
        public WSFieldList Ims { get; private set; } = new WSFieldList(4);
        public WSFieldList Date { get; private set; } = new WSFieldList(4);
        public WSFieldList Address { get; private set; } = new WSFieldList(4);
        public WSFieldList NickName { get; private set; } = new WSFieldList(4);
        public WSFieldList UserDefine { get; private set; } = new WSFieldList(MAX_USERDEFINE);
        /// <summary>
        /// Null until set; copying and the field ID scan skip it when it is null.
        /// </summary>
        public WSField CorprationNum { get; set; }
        #endregion

        /// <summary>
        /// The full name of the first name group; "" when the card has none.
        /// </summary>
        public string Tag
        {
            // Follows the static name order option. With first "Ann" and last "Lee" it is "Ann
            // Lee", or "Lee Ann" when FamilyNameFirst is set.
            get { return Name.Count > 0 ? Name[0].Name : ""; }
        }

        #region Images
        public string Logo
        {
            get { return GetImagePath(CardImageType.Logo); }
        }

        public void UpdateImage(string strPath, CardImageType type)
        {
            // Adds or overwrites the path for that type. A null path is stored and later reads the
            // same as a missing one.
            m_Images[type] = strPath;
        }

        /// <summary>
        /// The path kept for that image type; null when there is none.
        /// </summary>
        public string GetImagePath(CardImageType type)
        {
            string strPath;
            return m_Images.TryGetValue(type, out strPath) ? strPath : null;
        }
        #endregion

        #region Copies
        /// <summary>
        /// A deep copy with the same ID, or with no ID when bNewCard is set. Edits on the copy leave
        /// this card alone.
        /// </summary>
        public WSCard Clone(bool bNewCard)
        {
            // The constructor leaves CardID at 0. It stays 0 when bNewCard is set, because
            // UpdateCard then skips the ID.
            WSCard aCard = new WSCard(UserFor, CategoryID, Label, CardStauts, SideType, CreateType);
            aCard.UpdateCard(this, !bNewCard);
            // Set after UpdateCard, which stamps the time now, so the copy keeps this card's
            // modify time.
            aCard.LastModifytime = LastModifytime;
            return aCard;
        }

        /// <summary>
        /// A new card, with no ID yet, that holds copies of this card's organization groups.
        /// </summary>
        public WSCard CloneSameCompany()
        {
            // Only the organization groups carry over. Names, fields and images start empty, the
            // status is TMP_NEW and the modify time is now.
            WSCard aCard = new WSCard(UserFor, CategoryID, Label, CARD_STATUS.TMP_NEW, SideType, CARD_CREATE_TYPE.TMPNEW);
            for (int i = 0; i < Organization.Count; i++)
                aCard.Organization.Add(Organization[i].Clone());
            return aCard;
        }

        /// <summary>
        /// Takes over copies of another card's groups, fields and images. The card keeps its own ID
        /// unless bCopyID is set.
        /// </summary>
        public void UpdateCard(WSCard rCard, bool bCopyID)
        {
            if (bCopyID)
                CardID = rCard.CardID;
            CategoryID = rCard.CategoryID;
            Label = rCard.Label;
            UserFor = rCard.UserFor;
            CardStauts = rCard.CardStauts;
            SideType = rCard.SideType;
            CreateType = rCard.CreateType;
            LastModifytime = DateTime.Now;

            // Clearing first keeps the copies from being appended to the old groups. The cast
            // holds because WSGroup.Clone uses MemberwiseClone, which keeps the WSNameGroup type.
            Name.Clear();
            for (int i = 0; i < rCard.Name.Count; i++)
                Name.Add((WSNameGroup)rCard.Name[i].Clone());
            Organization.Clear();
            for (int i = 0; i < rCard.Organization.Count; i++)
                Organization.Add(rCard.Organization[i].Clone());

            // Both arrays come from GetFieldLists in one order, so the same index pairs Phone with
            // Phone, EMail with EMail and so on.
            WSFieldList[] listThis = GetFieldLists();
            WSFieldList[] listOther = rCard.GetFieldLists();
            for (int iList = 0; iList < listThis.Length; iList++)
            {
                listThis[iList].Clear();
                for (int i = 0; i < listOther[iList].Count; i++)
                    listThis[iList].Add(listOther[iList][i].Clone());
            }
            CorprationNum = rCard.CorprationNum == null ? null : rCard.CorprationNum.Clone();

            // A new dictionary with the same paths, so a later UpdateImage call on either card
            // leaves the other unchanged.
            m_Images = new Dictionary<CardImageType, string>(rCard.m_Images);
        }
        #endregion

        #region Field IDs
        /// <summary>
        /// This order sets both the pairing in UpdateCard and the order in which GetAllFields
        /// yields fields.
        /// </summary>
        private WSFieldList[] GetFieldLists()
        {
            return new WSFieldList[] { Phone, EMail, Web, Ims, Date, Address, NickName, UserDefine };
        }

        /// <summary>
        /// Yields lazily: the fields of each name group, then of each organization group, then of
        /// each field list, then CorprationNum. A null entry in a list or group comes out as null.
        /// </summary>
        private IEnumerable<WSField> GetAllFields()
        {
            for (int i = 0; i < Name.Count; i++)
                foreach (WSField aField in Name[i].GetFields())
                    yield return aField;
            for (int i = 0; i < Organization.Count; i++)
                foreach (WSField aField in Organization[i].GetFields())
                    yield return aField;
            foreach (WSFieldList aList in GetFieldLists())
                for (int i = 0; i < aList.Count; i++)
                    yield return aList[i];
            if (CorprationNum != null)
                yield return CorprationNum;
        }

        /// <summary>
        /// The first field ID of that category that no field of the card uses yet.
        /// </summary>
        public WCFieldID GetNewIDbyCate(WCFieldCateID cate)
        {
            HashSet<WCFieldID> setUsed = new HashSet<WCFieldID>();
            foreach (WSField aField in GetAllFields())
            {
                // Skips the null entries that GetAllFields can yield.
                if (aField != null)
                    setUsed.Add(aField.GetID());
            }

            // Starts at the category's first ID and steps past used ones. Example: for Phone_Work
            // (7) the start is 700; with fields 700 and 701 on the card, the result is 702.
            int iID = (int)cate * WSField.FIELDS_PER_CATE;
            while (setUsed.Contains((WCFieldID)iID))
                iID++;
            return (WCFieldID)iID;
        }
        #endregion

        /// <summary>
        /// The categories of a share group, in display order.
        /// </summary>
        public static List<WCFieldCateID> GetCateIDbyShareGroup(SHARE_GROUP group)
        {
            // Returns a new list on each call. Aliases such as _0400PHONE share a value with PHONE
            // and land in the same case. NON, UNKNOW and any other value give an empty list, and
            // NICK appears for both NICK and OTHER.
            switch (group)
            {
                case SHARE_GROUP.NAME:
                    return new List<WCFieldCateID> { WCFieldCateID.NAME_FIRST, WCFieldCateID.NAME_MIDDLE, WCFieldCateID.NAME_LAST };
                case SHARE_GROUP.ORGANIZE:
                    return new List<WCFieldCateID> { WCFieldCateID.ORGANIZE, WCFieldCateID.ORGANIZE_KANA };
                case SHARE_GROUP.TITLE:
                    return new List<WCFieldCateID> { WCFieldCateID.TITLE };
                case SHARE_GROUP.PHONE:
                    return new List<WCFieldCateID> { WCFieldCateID.Phone_Work, WCFieldCateID.Phone_Home, WCFieldCateID.Phone_Mobile, WCFieldCateID.Phone_Fax, WCFieldCateID.Phone_Other };
                case SHARE_GROUP._0080FAX:
                    return new List<WCFieldCateID> { WCFieldCateID.Phone_Fax };
                case SHARE_GROUP.EMAIL:
                    return new List<WCFieldCateID> { WCFieldCateID.EMAIL_WORK, WCFieldCateID.EMAIL_HOME, WCFieldCateID.EMAIL_OTHER };
                case SHARE_GROUP.IMS:
                    return new List<WCFieldCateID> { WCFieldCateID.IMS_AIM, WCFieldCateID.IMS_MSN, WCFieldCateID.IMS_Skype, WCFieldCateID.IMS_Alt_Email };
                case SHARE_GROUP.TIME_BIRTHDAY_MEMO:
                    return new List<WCFieldCateID> { WCFieldCateID.BIRTHDAY, WCFieldCateID.ANNIVERSARY, WCFieldCateID.EDU_DEGREE_DAY };
                case SHARE_GROUP.ADDRESS:
                    return new List<WCFieldCateID> { WCFieldCateID.ADDR_WORK, WCFieldCateID.ADDR_HOME, WCFieldCateID.ADDR_OTHER };
                case SHARE_GROUP.WEB:
                    return new List<WCFieldCateID> { WCFieldCateID.WEB_COMPANY, WCFieldCateID.WEB_PERSONAL };
                case SHARE_GROUP.NICK:
                    return new List<WCFieldCateID> { WCFieldCateID.NICK };
                case SHARE_GROUP.OTHER:
                    return new List<WCFieldCateID> { WCFieldCateID.NICK, WCFieldCateID.CORPORATION_NUM };
                case SHARE_GROUP.USER_DEFINE:
                    return new List<WCFieldCateID> { WCFieldCateID.USER_DEFINE };
                default:
                    return new List<WCFieldCateID>();
            }
        }
    }
}
