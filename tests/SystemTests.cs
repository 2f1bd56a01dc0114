/*
 * Integration tests for WSSystem against a project opened in a fresh temporary folder, which
 * Dispose deletes. The constructor creates two categories, makes the first one current, and
 * records collection, delete and category events in m_Events as strings, so each test can compare
 * the exact sequence of events. AddNewCard creates a card in the current category and label and
 * asserts that AddCard succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using WSAEdit;
using WSBKernel;
using WSBSystem;
using Xunit;

namespace WSBTests
{
    public class SystemTests : IDisposable
    {
        /// <summary>
        /// The GUID keeps each test's project apart; xUnit builds a new instance, and so a new
        /// folder, for every test.
        /// </summary>
        private readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "wsbtests-" + Guid.NewGuid().ToString("N"));
        private readonly WSSystem m_System;
        private readonly List<string> m_Events = new List<string>();

        public SystemTests()
        {
            // No UI thread here: the system raises everything on the caller's stack.
            SynchronizationContext.SetSynchronizationContext(null);
            m_System = new WSSystem(new WSProduct(WRECOG_CharSet.RECOG_CHARSET_ENG, true));
            m_System.OpenProject(m_strFolder);
            m_System.GetCurrProject().AddCategory("Business");
            m_System.GetCurrProject().AddCategory("Private");
            m_System.GetGlobalObj().CardCollection.SetCurrentCategory(m_System.GetCurrProject().Categories[0]);

            WSEvent ev = m_System.GetEvent();
            ev.OnCardCollectionChange += (s, e) => m_Events.Add(e.action + ":" + e.Card.CardID);
            ev.OnCardDeleted += (s, e) => m_Events.Add("Deleted:" + e.rCardList[0].CardID);
            // The count is taken when the event is raised, which shows whether the category's
            // cards were loaded before or after the event.
            ev.OnCategoryChange += (s, e) => m_Events.Add("Category:" + e.Category.Name + ":" + Collection().GetCount());
        }

        public void Dispose()
        {
            Directory.Delete(m_strFolder, true);
        }

        private WSCardCollection Collection()
        {
            return m_System.GetGlobalObj().CardCollection;
        }

        private WSCard AddNewCard()
        {
            WSCard card = new WSCard(CARD_USE_FOR.NORMAL, Collection().GetCurrentCategory().ID, Collection().GetCurrentLabel(), CARD_STATUS.TMP_NEW, CARD_SIDE_TYPE.NORMAL_CARD, CARD_CREATE_TYPE.TMPNEW);
            Assert.True(m_System.AddCard(ref card, false, true));
            return card;
        }

        [Fact]
        public void EveryStringIDGivesItsTextFromTheShippedTable()
        {
            // Every string ID must have text that is not blank. An unknown ID or an unknown UI
            // file gives an empty string.
            MLG_WEDIT mlg = new MLG_WEDIT();
            foreach (string strName in Enum.GetNames(typeof(MLG_WEDIT.strID)))
                Assert.False(string.IsNullOrWhiteSpace(mlg[strName]), strName);
            Assert.Equal("Previous Card", mlg["ID_PRECARD"]);
            Assert.Equal("Recognize", mlg["IDI_RECOGNIZEAGAIN_BN"]);
            Assert.Equal("", mlg["ID_NOT_THERE"]);
            Assert.Equal("", m_System.GetUIString("NOSUCH.MLG", 1));
        }

        [Fact]
        public void EachSectionsCategoriesHaveDistinctDisplayNames()
        {
            // The adder combos map a chosen name back to its category, so the names must not be
            // empty and must be unique; the HashSet count equals the list count only when no two
            // names match.
            foreach (SHARE_GROUP group in new[] { SHARE_GROUP.PHONE, SHARE_GROUP.EMAIL, SHARE_GROUP.WEB, SHARE_GROUP.IMS, SHARE_GROUP.TIME_BIRTHDAY_MEMO, SHARE_GROUP.ADDRESS, SHARE_GROUP.NICK })
            {
                List<string> listName = WSCard.GetCateIDbyShareGroup(group).ConvertAll(cate => m_System.GetDisplayCard().CateName(cate));
                Assert.NotEmpty(listName);
                Assert.DoesNotContain("", listName);
                Assert.Equal(listName.Count, new HashSet<string>(listName).Count);
            }
        }

        [Fact]
        public void AddAndDeleteCardRaiseTheirEventsAndMoveTheCurrentCard()
        {
            // Each AddCard raises one Save event carrying the new ID, and the first card added
            // stays current. Update on that card raises no further event, so three events remain.
            WSCard first = AddNewCard();
            WSCard second = AddNewCard();
            WSCard third = AddNewCard();
            Assert.NotEqual(first.CardID, second.CardID);
            Assert.Equal(new[] { "Save:" + first.CardID, "Save:" + second.CardID, "Save:" + third.CardID }, m_Events);
            Assert.Same(first, Collection().GetCurrentCard());
            Collection().Update(first);
            Assert.Equal(3, m_Events.Count);

            Assert.True(Collection().SetSelectCards(new List<WSCard> { third }, 0));
            // Deleting the selected third card makes the second card current.
            Assert.True(m_System.DeleteCard(third, false, true));
            Assert.Equal("Deleted:" + third.CardID, m_Events[3]);
            Assert.Same(second, Collection().GetCurrentCard());

            Assert.True(Collection().SetSelectCards(new List<WSCard> { second }, 0));
            // Once the last card is deleted there is no current card, and selecting a card that is
            // no longer in the collection fails.
            m_System.DeleteCard(first, false, true);
            Assert.Same(second, Collection().GetCurrentCard());
            m_System.DeleteCard(second, false, true);
            Assert.Null(Collection().GetCurrentCard());
            Assert.Equal(0, Collection().GetCount());
            Assert.False(Collection().SetSelectCards(new List<WSCard> { second }, 0));
        }

        /// <summary>
        /// Keeps posted callbacks instead of running them, so the test decides when the UI-thread
        /// work happens.
        /// </summary>
        private class QueueContext : SynchronizationContext
        {
            public readonly Queue<SendOrPostCallback> Posted = new Queue<SendOrPostCallback>();

            public override void Post(SendOrPostCallback d, object state)
            {
                Posted.Enqueue(d);
            }
        }

        [Fact]
        public void OnAUIThreadANewCardReachesTheCollectionAfterTheCommandHasRun()
        {
            // The system is created while the queue is the current context and is expected to post
            // to it. AddCard gives the card an ID at once, but the card reaches the collection and
            // Save is raised only when the posted callback runs.
            QueueContext queue = new QueueContext();
            SynchronizationContext.SetSynchronizationContext(queue);
            WSSystem uiSystem = new WSSystem(new WSProduct(WRECOG_CharSet.RECOG_CHARSET_ENG, true));
            SynchronizationContext.SetSynchronizationContext(null);
            uiSystem.OpenProject(m_strFolder);
            uiSystem.GetGlobalObj().CardCollection.SetCurrentCategory(uiSystem.GetCurrProject().AddCategory("Business"));
            int iSaved = 0;
            uiSystem.GetEvent().OnCardCollectionChange += (s, e) => iSaved++;

            WSCard card = new WSCard(CARD_USE_FOR.NORMAL, 1, "", CARD_STATUS.TMP_NEW, CARD_SIDE_TYPE.NORMAL_CARD, CARD_CREATE_TYPE.TMPNEW);
            uiSystem.AddCard(ref card, false, true);
            Assert.NotEqual(0, card.CardID);
            Assert.Equal(0, uiSystem.GetGlobalObj().CardCollection.GetCount());
            Assert.Equal(0, iSaved);

            queue.Posted.Dequeue()(null);
            Assert.Same(card, uiSystem.GetGlobalObj().CardCollection.GetCurrentCard());
            Assert.Equal(1, iSaved);
        }

        [Fact]
        public void NextAndLastStopAtTheEnds()
        {
            // Last at index 0 and Next at the last index return the current card again; they do
            // not wrap around and do not return null.
            WSCard first = AddNewCard();
            WSCard second = AddNewCard();
            Assert.Equal(0, Collection().GetCurrentCardIndex());
            Assert.Same(first, Collection().Last());
            Assert.Same(second, Collection().Next());
            Assert.Same(second, Collection().Next());
            Assert.Equal(1, Collection().GetCurrentCardIndex());
            Assert.Same(first, Collection().Last());
        }

        [Fact]
        public void SavedCardsComeBackWhenTheirCategoryIsOpenedAgain()
        {
            // The card is written straight to the database, then the category is switched away and
            // back. Returning raises the category event with a count of 0, before loading, then
            // one Save for the reloaded card. The reloaded card is a new object with the same
            // name.
            WSCard card = AddNewCard();
            card.Name.AddEmpty();
            WSField first = new WSField(card.GetNewIDbyCate(WCFieldCateID.NAME_FIRST), "Ann");
            card.Name[0].SetField(WCFieldCateID.NAME_FIRST, ref first);
            m_System.GetDB().SetCard(m_System.GetCurrProject().DBID, card);
            m_Events.Clear();

            Collection().SetCurrentCategory(m_System.GetCurrProject().Categories[1]);
            Assert.Equal(new[] { "Category:Private:0" }, m_Events);
            Assert.Null(Collection().GetCurrentCard());

            Collection().SetCurrentCategory(m_System.GetCurrProject().Categories[0]);
            Assert.Equal(new[] { "Category:Private:0", "Category:Business:0", "Save:" + card.CardID }, m_Events);
            Assert.Equal("Ann", Collection().GetCurrentCard().Tag);
            Assert.NotSame(card, Collection().GetCurrentCard());
        }

        [Fact]
        public void SwitchViewModeTellsTheModeItCameFrom()
        {
            // Each switch reports the mode it left as PreVM, starting from BROWSE_MODE. The switch
            // to EditVM is reported with EDIT_MODE as both PreVM and CurrentVM.
            List<SwitchModeEventArgs> listArgs = new List<SwitchModeEventArgs>();
            m_System.GetEvent().OnViewModeSwitch += (s, e) => listArgs.Add(e);
            m_System.GetCommand().RunSwitchViewMode(ViewMode.EDIT_MODE, EditCmd.EDIT);
            m_System.GetCommand().RunSwitchViewMode(ViewMode.EditVM, EditCmd.NEW);
            m_System.GetCommand().RunSwitchViewMode(ViewMode.BROWSE_MODE, EditCmd.None);

            Assert.Equal(ViewMode.BROWSE_MODE, listArgs[0].PreVM);
            Assert.Equal(EditCmd.EDIT, listArgs[0].Cmd);
            Assert.Equal(ViewMode.EDIT_MODE, listArgs[1].PreVM);
            Assert.Equal(ViewMode.EDIT_MODE, listArgs[1].CurrentVM);
            Assert.Equal(EditCmd.NEW, listArgs[1].Cmd);
            Assert.Equal(ViewMode.EDIT_MODE, listArgs[2].PreVM);
            Assert.Equal(ViewMode.BROWSE_MODE, listArgs[2].CurrentVM);
        }

        [Fact]
        public void SettingsSurviveANewProjectObject()
        {
            // Writing a key twice keeps the last value, 15, and leaves the TagView key untouched.
            // ReadOnly is not seen by the open project but is seen by the one OpenProject returns.
            // A missing key gives false and an empty string, and the one named user-defined field
            // comes back with a USER_DEFINE ID.
            WSProject project = m_System.GetCurrProject();
            project.SetSettingValue("TextFont.setting", "FontSize", "EditPanel", "14");
            project.SetSettingValue("TextFont.setting", "FontSize", "TagView", "10");
            project.SetSettingValue("TextFont.setting", "FontSize", "EditPanel", "15");
            project.SetSettingValue(WSProjectSetting.SETTING_FILE, WSProjectSetting.USERDEFINE_SECTION, "Field2", "Hobby");
            project.SetSettingValue(WSProjectSetting.SETTING_FILE, WSProjectSetting.PROJECT_SECTION, "ReadOnly", "1");
            Assert.False(project.IsReadOnly);

            WSProject reopened = m_System.OpenProject(m_strFolder);
            Assert.True(reopened.IsReadOnly);
            string strValue;
            Assert.True(reopened.GetSettingValue("TextFont.setting", "FontSize", "EditPanel", out strValue));
            Assert.Equal("15", strValue);
            reopened.GetSettingValue("TextFont.setting", "FontSize", "TagView", out strValue);
            Assert.Equal("10", strValue);
            Assert.False(reopened.GetSettingValue("TextFont.setting", "Other", "EditPanel", out strValue));
            Assert.Equal("", strValue);

            List<WCUserDefine> listDefine = reopened.GetProjectSetting().GetValidateUserDefine();
            Assert.Single(listDefine);
            Assert.Equal("Hobby", listDefine[0].Name);
            Assert.Equal(WCFieldCateID.USER_DEFINE, new WSField(listDefine[0].FieldID).GetCateID());
        }

        [Fact]
        public void WriteLogAppendsLines()
        {
            // Each call appends one line to the log in the project folder, ending with the
            // bracketed level and the message.
            m_System.WriteLog("WEdit.log", WSBUtility.LOG_LEVEL.DEBUG, "first");
            m_System.WriteLog("WEdit.log", WSBUtility.LOG_LEVEL.DEBUG, "second");
            string[] lines = File.ReadAllLines(Path.Combine(m_strFolder, "WEdit.log"));
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("[DEBUG] second", lines[1]);
        }

        [Fact]
        public void ChangingTheNameOrderRaisesTheGeneralOptionEvent()
        {
            // Setting IsFamilyNameFirst on the product raises OnGeneralOptionModify once and sets
            // the static WSNameGroup.FamilyNameFirst, which the finally sets back to false.
            int iRaised = 0;
            m_System.GetEvent().OnGeneralOptionModify += (s, e) => iRaised++;
            try
            {
                m_System.GetProduct().IsFamilyNameFirst = true;
                Assert.Equal(1, iRaised);
                Assert.True(WSNameGroup.FamilyNameFirst);
            }
            finally
            {
                WSNameGroup.FamilyNameFirst = false;
            }
        }
    }
}
