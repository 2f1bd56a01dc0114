/*
 * Unit tests for the card model: share-group category lists, the fixed-size groups on a card,
 * Clone and UpdateCard, new field IDs, full-name order, and address strings with their map URL.
 * NewCard builds an empty temporary card, and SetSlot puts a value into one category slot of a
 * group. Parallel runs are turned off because these tests and SystemTests change the static
 * WSNameGroup.FamilyNameFirst.
 */
using System.Collections.Generic;
using WSBKernel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WSBTests
{
    public class KernelTests
    {
        internal static WSCard NewCard()
        {
            return new WSCard(CARD_USE_FOR.NORMAL, 1, "", CARD_STATUS.TMP_NEW, CARD_SIDE_TYPE.NORMAL_CARD, CARD_CREATE_TYPE.TMPNEW);
        }

        /// <summary>
        /// A fresh ID is taken for the category first, so the field's category follows from its ID.
        /// </summary>
        internal static WSField SetSlot(WSCard card, WSGroup group, WCFieldCateID cate, string strValue)
        {
            WSField aField = new WSField(card.GetNewIDbyCate(cate), strValue);
            group.SetField(cate, ref aField);
            return aField;
        }

        [Fact]
        public void EveryGroupARowShowsListsItsCategories()
        {
            // Each group's list must hold a category that a row of that group offers. NICK has
            // exactly one category and NON has none.
            Assert.Contains(WCFieldCateID.IMS_Alt_Email, WSCard.GetCateIDbyShareGroup(SHARE_GROUP.IMS));
            Assert.Contains(WCFieldCateID.EDU_DEGREE_DAY, WSCard.GetCateIDbyShareGroup(SHARE_GROUP._0200DAY));
            Assert.Contains(WCFieldCateID.Phone_Other, WSCard.GetCateIDbyShareGroup(SHARE_GROUP.PHONE));
            Assert.Contains(WCFieldCateID.EMAIL_HOME, WSCard.GetCateIDbyShareGroup(SHARE_GROUP.EMAIL));
            Assert.Equal(new List<WCFieldCateID> { WCFieldCateID.NICK }, WSCard.GetCateIDbyShareGroup(SHARE_GROUP.NICK));
            Assert.Empty(WSCard.GetCateIDbyShareGroup(SHARE_GROUP.NON));
        }

        [Fact]
        public void GroupSlotsAreFreePastCountAndAddEmptyAndRemoveKeepOrder()
        {
            // Name has three slots, which stay null until AddEmpty fills the next free one and
            // returns its index: 0, then 1. Remove(0) shifts the later group down, so the value
            // set in slot 1 is read back at index 0 and Count is 1.
            WSCard card = NewCard();
            Assert.Equal(3, card.Name.MaxCount);
            Assert.Null(card.Name[0]);

            Assert.Equal(0, card.Name.AddEmpty());
            Assert.Equal(1, card.Name.AddEmpty());
            Assert.IsType<WSNameGroup>(card.Name[0]);
            Assert.Null(card.Name[1][WCFieldCateID.NAME_FIRST]);
            Assert.Null(card.Name[2]);

            SetSlot(card, card.Name[1], WCFieldCateID.NAME_FIRST, "Second");
            card.Name.Remove(0);
            Assert.Equal(1, card.Name.Count);
            Assert.Equal("Second", card.Name[0][WCFieldCateID.NameFirst].ToString());

            // Phone is a plain list: RemoveAt(0) moves the second entry, "2", to the front.
            card.Phone.Add(new WSField(card.GetNewIDbyCate(WCFieldCateID.Phone_Work), "1"));
            card.Phone.Add(new WSField(card.GetNewIDbyCate(WCFieldCateID.Phone_Work), "2"));
            card.Phone.RemoveAt(0);
            Assert.Equal("2", card.Phone[0].ToString());
        }

        [Fact]
        public void CloneIsIndependentAndUpdateCardTakesOverButKeepsTheID()
        {
            // Clone(false) keeps the card ID but copies deeply. Changing a name slot, an email's
            // bin info or the phone list on the copy leaves the original unchanged, and the
            // original's Tag still reads the first name.
            WSCard card = NewCard();
            card.CardID = 7;
            card.Organization.AddEmpty();
            SetSlot(card, card.Organization[0], WCFieldCateID.CO, "ACME");
            card.Name.AddEmpty();
            SetSlot(card, card.Name[0], WCFieldCateID.NAME_FIRST, "Ann");
            WSField mail = new WSField(card.GetNewIDbyCate(WCFieldCateID.EMAIL_WORK), "ann@acme.test");
            mail.GetBinInfo().Street = "Main";
            card.EMail.Add(mail);
            card.UpdateImage("front.jpg", WSCard.CardImageType.Front);

            WSCard copy = card.Clone(false);
            Assert.Equal(7, copy.CardID);
            copy.Name[0][WCFieldCateID.NAME_FIRST].SetValue("Bob");
            copy.EMail[0].GetBinInfo().Street = "Side";
            copy.Phone.Add(new WSField(copy.GetNewIDbyCate(WCFieldCateID.Phone_Work), "123"));
            Assert.Equal("Ann", card.Tag);
            Assert.Equal("Main", card.EMail[0].GetBinInfo().Street);
            Assert.Equal(0, card.Phone.Count);

            // UpdateCard takes over the copy's fields, phones and image paths but keeps the
            // target's own ID, 9.
            WSCard other = NewCard();
            other.CardID = 9;
            other.UpdateCard(copy, false);
            Assert.Equal(9, other.CardID);
            Assert.Equal("Bob", other.Tag);
            Assert.Equal("front.jpg", other.GetImagePath(WSCard.CardImageType.Front));
            Assert.Equal(1, other.Phone.Count);

            // CloneSameCompany gives a new card with ID 0 and no names, holding its own copy of
            // the organization group.
            WSCard company = card.CloneSameCompany();
            Assert.Equal(0, company.CardID);
            Assert.Equal(0, company.Name.Count);
            Assert.Equal("ACME", company.Organization[0][WCFieldCateID.ORGANIZE].ToString());
            company.Organization[0][WCFieldCateID.ORGANIZE].SetValue("Other");
            Assert.Equal("ACME", card.Organization[0][WCFieldCateID.ORGANIZE].ToString());
        }

        [Fact]
        public void NewFieldIDsAreUnusedAndTheCategoryFollowsTheID()
        {
            // GetNewIDbyCate returns the same ID until a field with that ID is added to the card,
            // and then a different one. The ID alone decides the category.
            WSCard card = NewCard();
            WCFieldID first = card.GetNewIDbyCate(WCFieldCateID.Phone_Mobile);
            Assert.Equal(first, card.GetNewIDbyCate(WCFieldCateID.Phone_Mobile));
            card.Phone.Add(new WSField(first, "1"));
            WCFieldID second = card.GetNewIDbyCate(WCFieldCateID.Phone_Mobile);
            Assert.NotEqual(first, second);
            Assert.Equal(WCFieldCateID.Phone_Mobile, new WSField(second).GetCateID());

            // A name slot's field takes the fixed NameMiddle ID, so the next request for that
            // category gets another one.
            card.Name.AddEmpty();
            WSField middle = SetSlot(card, card.Name[0], WCFieldCateID.NAME_MIDDLE, "M");
            Assert.Equal(WCFieldID.NameMiddle, middle.GetID());
            Assert.NotEqual(WCFieldID.NameMiddle, card.GetNewIDbyCate(WCFieldCateID.NAME_MIDDLE));

            // Moving the phone to the Fax category frees its old mobile ID, which is handed out
            // again.
            card.Phone[0].ChangeFieldID(card.GetNewIDbyCate(WCFieldCateID.Phone_Fax));
            Assert.Equal(WCFieldCateID.Phone_Fax, card.Phone[0].GetCateID());
            Assert.Equal(first, card.GetNewIDbyCate(WCFieldCateID.Phone_Mobile));
        }

        [Fact]
        public void FullNameFollowsTheNameOrderAndTagIsNeverNull()
        {
            // Tag is empty, not null, on a card with no name. An empty middle name adds no second
            // space. FamilyNameFirst is static, so the finally puts it back for the other tests.
            WSCard card = NewCard();
            Assert.Equal("", card.Tag);

            card.Name.AddEmpty();
            SetSlot(card, card.Name[0], WCFieldCateID.NAME_FIRST, "John");
            SetSlot(card, card.Name[0], WCFieldCateID.NAME_MIDDLE, "");
            SetSlot(card, card.Name[0], WCFieldCateID.NAME_LAST, "Smith");
            try
            {
                WSNameGroup.FamilyNameFirst = false;
                Assert.Equal("John Smith", card.Tag);
                WSNameGroup.FamilyNameFirst = true;
                Assert.Equal("Smith John", card.Name[0].Name);
            }
            finally
            {
                WSNameGroup.FamilyNameFirst = false;
            }
        }

        [Fact]
        public void AddressStringsFollowTheFormatAndTheMapURL()
        {
            // A field with no address data builds the map query from its own text, with spaces
            // encoded as %20. The loop finds the cell keyed US by its index.
            WSField field = new WSField(WCFieldID.FIELD_IM_AIM, "fallback place");
            Assert.Equal("https://maps.google.com/maps?q=fallback%20place", field.ToGoogleAddressURL());

            WSBinField addr = new WSBinField();
            addr.Street = "1 Main St";
            addr.city = "Springfield";
            addr.zip = "12345";
            int iUS = 0;
            while (addr.GetCountryKeyCell(iUS).Key != "US")
                iUS++;
            addr.SetCountryKey(addr.GetCountryKeyCell(iUS).Key);

            // STREET_FIRST joins the parts with commas. COUNTRY_FIRST reverses them and uses
            // spaces only. Once the address is set on the field, the URL uses it in the field's
            // chosen format instead of the field's text.
            Assert.Equal(new List<ADDR_FMT> { ADDR_FMT.STREET_FIRST, ADDR_FMT.COUNTRY_FIRST }, addr.GetAllAddrFmt());
            Assert.Equal("1 Main St, Springfield, 12345, United States", addr.GetAddrStrByFmt(ADDR_FMT.STREET_FIRST));
            Assert.Equal("United States 12345 Springfield 1 Main St", addr.GetAddrStrByFmt(ADDR_FMT.COUNTRY_FIRST));

            addr.Fmt = ADDR_FMT.COUNTRY_FIRST;
            field.SetBinData(addr);
            Assert.Equal("https://maps.google.com/maps?q=United%20States%2012345%20Springfield%201%20Main%20St", field.ToGoogleAddressURL());
        }
    }
}
