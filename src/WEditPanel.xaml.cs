/*
 * Runs the card editing panel. It builds editors for a card's name and organization groups, shows
 * the contact field editors, and passes save, recovery and recognition messages between the
 * toolbar, image and tag views through the shared WSEvent hub. Loaded subscribes to those events,
 * installs a new xGrobal and reads font sizes. InitialCurrentCard clones the collection's current
 * card into xGrobal.m_currentCardTemp and rebuilds the UI from that clone, and
 * SaveUIDataToCurrentCard writes the clone back according to m_EditCmd. Group editors fill
 * StackPanel_Up until its height passes Grid_Pic.Height and then flow into StackPanel_Down, with
 * name groups ahead of organization groups; adding or deleting a group rebalances the two panels.
 * Ctrl+wheel changes the edit font size and broadcasts a category column width measured from the
 * longest category name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using WSBSystem;
using WSBKernel;

namespace WSAEdit
{
    public partial class WEditPanel : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// These are the limits for Ctrl+wheel zoom in ScrollView_PreMouseWheel. Sizes that Loaded
        /// reads from the settings file are not checked against them.
        /// </summary>
        private const int FONTSIZE_MAX = 18;
        private const int FONTSIZE_MIN = 9;
        
        /// <summary>
        /// Returns the WSSystem singleton, or null when there is none. Both branches give the same
        /// value as WSSystem.GetSystem().
        /// </summary>
        public WSSystem GetSystem()
        {
            if (WSSystem.GetSystem() != null) return WSSystem.GetSystem();
            else return null;
        }

        /// <summary>
        /// Holds the card made for a NEW or COPY session in OnViewModeSwitch. It is added to the
        /// system at once with status TMP_NEW. SaveUIDataToCurrentCard stores it when the clone was
        /// modified and deletes it when not, then sets this field back to null.
        /// </summary>
        private WSCard m_aNewCard = null;
        /// <summary>
        /// Decides where a modified save goes. NEW and COPY save into m_aNewCard, and EDIT saves
        /// into xGrobal.m_currentCard. OnViewModeSwitch sets it at the end of each writable switch,
        /// and a save or drop of a new card sets it back to EDIT.
        /// </summary>
        private EditCmd m_EditCmd = EditCmd.EDIT;
        /// <summary>
        /// Starts true. WEditPanel_OnCategoryChange sets it again, and the first Save collection
        /// change in an EDIT session rebuilds the panel and clears it. Later Save notifications
        /// then only refresh the toolbar and the tag view.
        /// </summary>
        private Boolean m_bIsCatChangeStart = true;
        /// <summary>
        /// These hold the capacity of the clone's Name and Organization lists, read in
        /// InitialCurrentCard. Both stay 0 until a card is loaded, so AddList's loops add nothing
        /// and the adder buttons stay collapsed.
        /// </summary>
        private Int32 MAX_NAME = 0;
        private Int32 MAX_ORGANIZATION = 0;
        /// <summary>
        /// These hold the last group editor created. InitialValue sets them to null, and
        /// InitialUIData only tests whether they are still null, to learn whether any group editor
        /// was built since then.
        /// </summary>
        private WEdit_Name m_WEdit_Name = null;
        private WEdit_Organize m_WEdit_Organize = null;
        /// <summary>
        /// Holds the file picked in Button_Logo_Load. A non-empty value is attached as the logo by
        /// the next modified save. InitialValue sets it to null on each rebuild.
        /// </summary>
        public string m_strLogoPath = "";
        MLG_WEDIT m_Mlg = new MLG_WEDIT();
        /// <summary>
        /// Holds the longest category name found by GetMaxCateString in Loaded.
        /// GetFontSizeChange_CateGridLength measures it at each font size.
        /// </summary>
        private string m_MaxFieldString = "";

        public WEditPanel()
        {
            // The named XAML elements used below, such as StackPanel_Up, Grid_Pic and Button_Logo,
            // exist only after this call.
            this.InitializeComponent();
        }

        ~WEditPanel()
        {
            if (xGrobal.GetGlobal() != null && GetSystem() != null && GetSystem().GetCurrProject() != null)
            { 
              // Font sizes are written back to the settings file when the panel is finalized. This
              // runs on the finalizer thread at an unspecified time, and only while a system with a
              // current project is there to take them.
              GetSystem().GetCurrProject().SetSettingValue("TextFont.setting", "FontSize", "EditPanel", xGrobal.GetGlobal().g_GrobalFontSizeEdit.ToString());
              GetSystem().GetCurrProject().SetSettingValue("TextFont.setting", "FontSize", "TagView", xGrobal.GetGlobal().g_GrobalFontSizeTag.ToString());
            }
        }

        public void WEditPanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (GetSystem() != null)
            { 
                // Must run before the font reads and SentFontChangeMsg below, because both use
                // xGrobal.GetGlobal(). Each load hands a newly created xGrobal to SetGlobal.
                InitialGrobalMember();

                /* 註冊 */
                GetSystem().GetEvent().OnViewModeSwitch += new WSEvent.EventSwitchModeChange(OnViewModeSwitch);
                GetSystem().GetEvent().OnMsgPassImagetoFieldofEdit += new WSEvent.EventPassInEdit(OnMsgPassImagetoFieldofEdit);
                GetSystem().GetEvent().OnMsgPassTagtoFieldofEdit += new WSEvent.EventPassInEdit(OnMsgPassTagtoFieldofEdit);
                GetSystem().GetEvent().OnMsgPassToolBartoFieldofEdit += new WSEvent.EventPassInEdit(OnMsgPassToolBartoFieldofEdit);

                // These three handlers rebuild the panel only while xGrobal's IsEditView is true,
                // and OnViewModeSwitch sets that flag.
                GetSystem().GetEvent().OnCardCollectionChange += new WSEvent.EventCardCollectionChange(WEditPanel_OnCardCollectionChange);
                GetSystem().GetEvent().OnCategoryChange += new WSEvent.EventCategoryChange(WEditPanel_OnCategoryChange);
                GetSystem().GetEvent().OnCardSelectedChange += new WSEvent.EventCardSelectedChange(WEditPanel_OnCardSelectedChange);

                /* 讀取設定檔中之Font設定 */
                if (xGrobal.GetGlobal() != null)
                {
                  string sTemp = "";
                  // The same sTemp is reused for both reads, since each out call overwrites it. An
                  // empty or missing value keeps the current size. A present value is parsed with
                  // Convert.ToInt32, so it must be integer text.
                  GetSystem().GetCurrProject().GetSettingValue("TextFont.setting", "FontSize", "EditPanel", out sTemp);
                  if (!string.IsNullOrEmpty(sTemp))
                  xGrobal.GetGlobal().g_GrobalFontSizeEdit = Convert.ToInt32(sTemp);

                  GetSystem().GetCurrProject().GetSettingValue("TextFont.setting", "FontSize", "TagView", out sTemp);
                  if (!string.IsNullOrEmpty(sTemp))
                  xGrobal.GetGlobal().g_GrobalFontSizeTag = Convert.ToInt32(sTemp);
                }

                //  最大字串取得
                m_MaxFieldString = GetMaxCateString();
                // Must follow GetMaxCateString, because the column width it sends is measured from
                // m_MaxFieldString.
                SentFontChangeMsg();
            }
        }

        public void WEditPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (GetSystem() != null)
            {
                // Removing with a freshly created delegate works because delegates compare equal
                // when their target and method are the same.
                GetSystem().GetEvent().OnViewModeSwitch -= new WSEvent.EventSwitchModeChange(OnViewModeSwitch);
                GetSystem().GetEvent().OnMsgPassImagetoFieldofEdit -= new WSEvent.EventPassInEdit(OnMsgPassImagetoFieldofEdit);
                GetSystem().GetEvent().OnMsgPassTagtoFieldofEdit -= new WSEvent.EventPassInEdit(OnMsgPassTagtoFieldofEdit);
                GetSystem().GetEvent().OnMsgPassToolBartoFieldofEdit -= new WSEvent.EventPassInEdit(OnMsgPassToolBartoFieldofEdit);
                GetSystem().GetEvent().OnCardCollectionChange -= new WSEvent.EventCardCollectionChange(WEditPanel_OnCardCollectionChange);
                GetSystem().GetEvent().OnCategoryChange -= new WSEvent.EventCategoryChange(WEditPanel_OnCategoryChange);
                GetSystem().GetEvent().OnCardSelectedChange -= new WSEvent.EventCardSelectedChange(WEditPanel_OnCardSelectedChange);
            }
        }

        /// <summary>
        /// Installs a new shared xGrobal and calls Initial on it. It also registers the
        /// xg_canvastip element as the shared canvas tip that ScrollViewer_Change keeps up to date.
        /// </summary>
        public void InitialGrobalMember()
        {
            xGrobal aGlobal = new xGrobal();
            xGrobal.SetGlobal(ref aGlobal);
            aGlobal.Initial();
            xGrobalCanvasTip.SetxGrobalCanvasTip(ref xg_canvastip);
        }

        /// <summary>
        /// Keeps a running maximum across calls through the ref parameters, so GetMaxCateString can
        /// chain calls over several share groups. The comparison is strict, so of two names with
        /// the same length the one seen first stays. For example, with iMaxWords 5 for "Email", a
        /// 7-character name replaces it and a 5-character name does not. Without a system or a
        /// display card, the values are left unchanged.
        /// </summary>
        public void GetMaxStringByShareGroup(List<WCFieldCateID> List_WCFieldCateID, ref int iMaxWords, ref string strMaxWords)
        {
            for (int idx = 0; idx < List_WCFieldCateID.Count; idx++)
            {
                if (WSSystem.GetSystem() != null)
                {
                    if (WSSystem.GetSystem().GetDisplayCard() != null)
                    {
                        string strTemp = WSSystem.GetSystem().GetDisplayCard().CateName(List_WCFieldCateID[idx]).ToString();
                        // The LINQ Count() counts the string's UTF-16 chars, so the result equals
                        // its Length.
                        int iCharCount = strTemp.Count();
                        if (iCharCount > iMaxWords) 
                        { 
                          iMaxWords = iCharCount; 
                          strMaxWords = strTemp; 
                        }
                    }
                }
            }
        }

        //  取得最大的字串以便做最大欄位寬
        public string GetMaxCateString()
        {
            // Starts at an empty string and length 0, so the result stays empty when no display
            // card is present. The share groups are scanned in the order below, and that order
            // decides which name wins a tie in length.
            string strMaxWords = ""; 
            int iMaxWords = 0;

            List<WCFieldCateID> List_WCFieldCateID;
       
            //  Email
            List_WCFieldCateID = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.EMAIL);
            GetMaxStringByShareGroup(List_WCFieldCateID, ref iMaxWords, ref strMaxWords);

            //  公司名稱
            List_WCFieldCateID = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.ORGANIZE);
            GetMaxStringByShareGroup(List_WCFieldCateID, ref iMaxWords, ref strMaxWords);

            //  職稱
            List_WCFieldCateID = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.TITLE);
            GetMaxStringByShareGroup(List_WCFieldCateID, ref iMaxWords, ref strMaxWords);

            //  電話
            List_WCFieldCateID = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.PHONE);
            GetMaxStringByShareGroup(List_WCFieldCateID, ref iMaxWords, ref strMaxWords);

            //  住址
            List_WCFieldCateID = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.ADDRESS);
            GetMaxStringByShareGroup(List_WCFieldCateID, ref iMaxWords, ref strMaxWords);

            //  人名
            List_WCFieldCateID = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.NAME);
            GetMaxStringByShareGroup(List_WCFieldCateID, ref iMaxWords, ref strMaxWords);

            //  Web
            List_WCFieldCateID = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.WEB);
            GetMaxStringByShareGroup(List_WCFieldCateID, ref iMaxWords, ref strMaxWords);

            //  IMS
            List_WCFieldCateID = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.IMS);
            GetMaxStringByShareGroup(List_WCFieldCateID, ref iMaxWords, ref strMaxWords);

            //  Time & Birthday & Memo
            List_WCFieldCateID = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.TIME_BIRTHDAY_MEMO);
            GetMaxStringByShareGroup(List_WCFieldCateID, ref iMaxWords, ref strMaxWords);

            //  其他
            List_WCFieldCateID = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.OTHER);
            GetMaxStringByShareGroup(List_WCFieldCateID, ref iMaxWords, ref strMaxWords);

            return strMaxWords;
        }
  

        /// <summary>
        /// Returns the MLG_WEDIT object created with the panel, which is the same instance on every
        /// call.
        /// </summary>
        public MLG_WEDIT Text
        {
            get { return m_Mlg; }    
        }

        /// <summary>
        /// Rebuilds the panel from the collection's current card. InitialValue first clears both
        /// stack panels. With a card present, the card is then cloned, its capacities are read, the
        /// logo is set up, empty fields are filled in, and the UI is built from the clone. Without
        /// a card, only the logo button is hidden, and InitialValue has already collapsed the field
        /// editors.
        /// </summary>
        public void InitialCurrentCard()
        {
            #region 讀目前的Card，並做初始化

            if (WSSystem.GetSystem() != null)
            {
                InitialValue();

                #region 讀取目前選擇的Card，若無則不做任何資料配置顯示

                if (WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() != null)
                {
                    xGrobal.GetGlobal().m_currentCardTemp = null;
                    // Clears the modified flag, so a freshly loaded card is written back only
                    // after an edit calls EnableModify(true).
                    xGrobal.GetGlobal().EnableModify(false);

                    WSCard aCurrentCard = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();

                    if (aCurrentCard != null)
                    {
                        // All edits work on a clone. The card in the collection is untouched until
                        // SaveUIDataToCurrentCard copies the clone back into m_currentCard, which
                        // is therefore the card the clone was taken from.
                        xGrobal.GetGlobal().m_currentCard = aCurrentCard;
                        xGrobal.GetGlobal().m_currentCardTemp = aCurrentCard.Clone(false);
                        // These capacities cap AddList's search for a free slot and decide whether
                        // an adder button may show.
                        MAX_NAME = xGrobal.GetGlobal().m_currentCardTemp.Name.MaxCount;                         // 設定名稱數量上限
                        MAX_ORGANIZATION = xGrobal.GetGlobal().m_currentCardTemp.Organization.MaxCount;         // 設定機構數量上限   

                        // The order is required. Fields must be filled in before InitialUIData
                        // binds editors to the groups, so that no editor receives a null field.
                        InitialElement(); /* Logo */
                        InitialAllocEveryNullField();
                        InitialUIData();
                    }
                }
                else
                {
                    Button_Logo.Visibility = Visibility.Collapsed;
                }

                #endregion
            }

            #endregion
        }

        public void InitialValue()
        {
            m_WEdit_Name = null;
            m_WEdit_Organize = null;
            m_strLogoPath = null;

            StackPanel_Up.Children.Clear();
            StackPanel_Down.Children.Clear();

            // Uses m_WEdit_Phone's state to stand for all eight field editors. They are made
            // visible only when Phone is collapsed and a card exists, and collapsed only when
            // Phone is visible and no card exists. Any other state, such as Hidden, leaves them
            // unchanged.
            switch (m_WEdit_Phone.Visibility)
            {
                case Visibility.Collapsed:
                    if (WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() != null)
                    {
                        m_WEdit_Phone.Visibility = Visibility.Visible;
                        m_WEdit_Address.Visibility = Visibility.Visible;
                        m_WEdit_EMail.Visibility = Visibility.Visible;
                        m_WEdit_Web.Visibility = Visibility.Visible;
                        m_WEdit_IMS.Visibility = Visibility.Visible;
                        m_WEdit_Date.Visibility = Visibility.Visible;
                        m_WEdit_Other.Visibility = Visibility.Visible;
                        m_WEdit_UserDefine.Visibility = Visibility.Visible;
                    }
                    break;
                case Visibility.Visible:
                    if (WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() == null)
                    {
                        m_WEdit_Phone.Visibility = Visibility.Collapsed;
                        m_WEdit_Address.Visibility = Visibility.Collapsed;
                        m_WEdit_EMail.Visibility = Visibility.Collapsed;
                        m_WEdit_Web.Visibility = Visibility.Collapsed;
                        m_WEdit_IMS.Visibility = Visibility.Collapsed;
                        m_WEdit_Date.Visibility = Visibility.Collapsed;
                        m_WEdit_Other.Visibility = Visibility.Collapsed;
                        m_WEdit_UserDefine.Visibility = Visibility.Collapsed;
                    }
                    break;
            }
            
        }

        /// <summary>
        /// Reads the Logo path of the collection's card, not of the clone. A non-empty path is
        /// loaded through ImageSourceConverter, and an empty one puts the default BN_LogoOriginal
        /// content back.
        /// </summary>
        public void InitialElement()
        {
            if (WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() != null)
            {
                Button_Logo.Visibility = System.Windows.Visibility.Visible;
                Button_Logo.Focusable = false;

                // Lets the logo be changed only in edit mode. In a read-only project the button
                // shows the logo but cannot be clicked.
                if (!xGrobal.GetGlobal().IsEditMode) Button_Logo.IsEnabled = false;
                else Button_Logo.IsEnabled = true;

                string sLogoPath = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard().Logo;

                if (!string.IsNullOrEmpty(sLogoPath))
                {
                    Button_Logo.Content = new Image { Source = new ImageSourceConverter().ConvertFrom(sLogoPath) as ImageSource };
                }
                else Button_Logo.Content = BN_LogoOriginal;

            }
        }

        /// <summary>
        /// Walks every existing group of the clone, up to each list's Count, so that every name
        /// group has first, middle and last fields and every organization group has organization,
        /// kana and title fields before editors bind to them.
        /// </summary>
        public void InitialAllocEveryNullField()
        {
            for (int iNameCount = 0; iNameCount < xGrobal.GetGlobal().m_currentCardTemp.Name.Count; iNameCount++)
            {
                AllocNullField_Name(iNameCount);
            }

            for (int iOrganizeCount = 0; iOrganizeCount < xGrobal.GetGlobal().m_currentCardTemp.Organization.Count; iOrganizeCount++)
            {
                AllocNullField_Organization(iOrganizeCount);
            }
        }

        /// <summary>
        /// Adds an empty WSField only where a category is null, with an ID taken from the clone's
        /// GetNewIDbyCate. Fields that already exist are kept, so calling this again on the same
        /// group changes nothing.
        /// </summary>
        private void AllocNullField_Name(int iNameCount)
        {
            if (xGrobal.GetGlobal().m_currentCardTemp.Name[iNameCount][WCFieldCateID.NAME_FIRST] == null)
            {
                WCFieldID fID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(WCFieldCateID.NAME_FIRST);
                WSField aField = new WSField(fID);
                xGrobal.GetGlobal().m_currentCardTemp.Name[iNameCount].SetField(WCFieldCateID.NAME_FIRST, ref aField);
            }

            if (xGrobal.GetGlobal().m_currentCardTemp.Name[iNameCount][WCFieldCateID.NAME_MIDDLE] == null)
            {
                WCFieldID fID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(WCFieldCateID.NAME_MIDDLE);
                WSField aField = new WSField(fID);
                xGrobal.GetGlobal().m_currentCardTemp.Name[iNameCount].SetField(WCFieldCateID.NAME_MIDDLE, ref aField);
            }

            if (xGrobal.GetGlobal().m_currentCardTemp.Name[iNameCount][WCFieldCateID.NAME_LAST] == null)
            {
                WCFieldID fID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(WCFieldCateID.NAME_LAST);
                WSField aField = new WSField(fID);
                xGrobal.GetGlobal().m_currentCardTemp.Name[iNameCount].SetField(WCFieldCateID.NAME_LAST, ref aField);
            }
        }

        /// <summary>
        /// Works like AllocNullField_Name for the ORGANIZE, ORGANIZE_KANA and TITLE categories of
        /// one organization group.
        /// </summary>
        private void AllocNullField_Organization(int iOrganizeCount)
        {
            if (xGrobal.GetGlobal().m_currentCardTemp.Organization[iOrganizeCount][WCFieldCateID.ORGANIZE] == null)
            {
                WCFieldID fID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(WCFieldCateID.ORGANIZE);
                WSField aField = new WSField(fID);
                xGrobal.GetGlobal().m_currentCardTemp.Organization[iOrganizeCount].SetField(WCFieldCateID.ORGANIZE, ref aField);
            }

            if (xGrobal.GetGlobal().m_currentCardTemp.Organization[iOrganizeCount][WCFieldCateID.ORGANIZE_KANA] == null)
            {
                WCFieldID fID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(WCFieldCateID.ORGANIZE_KANA);
                WSField aField = new WSField(fID);
                xGrobal.GetGlobal().m_currentCardTemp.Organization[iOrganizeCount].SetField(WCFieldCateID.ORGANIZE_KANA, ref aField);
            }

            if (xGrobal.GetGlobal().m_currentCardTemp.Organization[iOrganizeCount][WCFieldCateID.TITLE] == null)
            {
                WCFieldID fID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(WCFieldCateID.TITLE);
                WSField aField = new WSField(fID);
                xGrobal.GetGlobal().m_currentCardTemp.Organization[iOrganizeCount].SetField(WCFieldCateID.TITLE, ref aField);
            }
        }

        /// <summary>
        /// Name groups are built before organization groups so they take the top of the upper
        /// panel. The fixed field editors then load their own data. A card with no name or
        /// organization groups still gets one empty group of each through AddList, and that needs
        /// MAX_NAME or MAX_ORGANIZATION above 0.
        /// </summary>
        public void InitialUIData()
        {
            if (xGrobal.GetGlobal().m_currentCardTemp != null)
            {
                InitialUIData_Name();                            // 1. 先初始化Name顯示
                InitialUIData_Organize();                        // 2. 再初始化Organization顯示

                m_WEdit_Phone.InitialElement();
                m_WEdit_Address.InitialElement();
                m_WEdit_EMail.InitialElement();
                m_WEdit_Web.InitialElement();
                m_WEdit_IMS.InitialElement();
                m_WEdit_Date.InitialElement();
                m_WEdit_Other.InitialElement();
                m_WEdit_UserDefine.InitialElement();

                //  3. 名片沒名稱和公司時，要有一個預設自動顯示
                //     況且該欄位要為空，比較好輸入資料
                if (m_WEdit_Name == null)
                    AddList(SHARE_GROUP.NAME);

                if (m_WEdit_Organize == null)
                    AddList(SHARE_GROUP.ORGANIZE);
            }
        }

        /// <summary>
        /// Places one editor per name group. The upper panel's height is measured before the new
        /// editor is added, so the editor that pushes it past Grid_Pic.Height still lands in the
        /// upper panel, and every later editor goes to the lower one. For example, with
        /// Grid_Pic.Height 200, an upper panel at 150 takes the next group and may grow to 230, and
        /// the group after that goes down.
        /// </summary>
        private void InitialUIData_Name()
        {
            if (xGrobal.GetGlobal().m_currentCardTemp.Name != null)
            {
                #region 1. 初始化人名群顯示

                int iUIupCount = 0;
                int iUIDownCount = 0;

                for (int iCount = 0; iCount < xGrobal.GetGlobal().m_currentCardTemp.Name.Count; iCount++)
                {
                    m_WEdit_Name = new WEdit_Name();
                    m_WEdit_Name.Name_Delete += new RoutedEventHandler(UserControl_Name_Delete);
                    m_WEdit_Name.Name_AddGroup += new RoutedEventHandler(Name_AddGroup);

                    WSGroup aNameGroup = xGrobal.GetGlobal().m_currentCardTemp.Name[iCount];

                    m_WEdit_Name.SetGroup(ref aNameGroup);

                    // UpdateLayout refreshes ActualHeight after the previous insertion. Without it
                    // the comparison below would use a stale height.
                    StackPanel_Up.UpdateLayout();

                    // InitialValue cleared both panels, so the running indexes insert in order and
                    // behave like an append.
                    if (StackPanel_Up.ActualHeight > Grid_Pic.Height)
                    {
                        StackPanel_Down.Children.Insert(iUIDownCount, m_WEdit_Name);
                        iUIDownCount++;
                    }
                    else
                    {
                        StackPanel_Up.Children.Insert(iUIupCount, m_WEdit_Name);
                        iUIupCount++;
                    }
                }

                CheckUIVisibility_Name();
                CheckAdderBNVisibility_Name();

                #endregion
            }
        }

        /// <summary>
        /// Follows the same overflow rule as InitialUIData_Name. Add appends after the name groups
        /// that are already placed, which keeps names ahead of organizations.
        /// </summary>
        private void InitialUIData_Organize()
        {
            if (xGrobal.GetGlobal().m_currentCardTemp.Organization != null)
            {
                #region 2. 初始化機構群顯示

                for (int iCount = 0; iCount < xGrobal.GetGlobal().m_currentCardTemp.Organization.Count; iCount++)
                {
                    m_WEdit_Organize = new WEdit_Organize();
                    m_WEdit_Organize.Company_Delete += new RoutedEventHandler(UserControl_Organization_Delete);
                    m_WEdit_Organize.AddGroup_Organization += new RoutedEventHandler(AddGroup_Organization);

                    WSGroup aOrganizeGroup = xGrobal.GetGlobal().m_currentCardTemp.Organization[iCount];

                    m_WEdit_Organize.SetGroup(ref aOrganizeGroup);

                    StackPanel_Up.UpdateLayout();

                    if (StackPanel_Up.ActualHeight > Grid_Pic.Height)
                    {
                        StackPanel_Down.Children.Add(m_WEdit_Organize);
                    }
                    else
                    {
                        StackPanel_Up.Children.Add(m_WEdit_Organize);
                    }
                }

                CheckUIVisibility_Organize();
                CheckAdderBNVisibility_Organization();

                #endregion
            }
        }

        public WSSystem GetWCSystem()
        {
            if (WSSystem.GetSystem() != null) return WSSystem.GetSystem();
            else return null;
        }

        /// <summary>
        /// Does nothing outside edit mode. Otherwise only the last name group in display order (the
        /// last in the lower panel, or the last in the upper panel when the lower one has none)
        /// shows its adder, and only while the total is below MAX_NAME. For example, with MAX_NAME
        /// 3 and two groups up and one down, the lower group's test is 2 + 1 &lt; 3, which is
        /// false, so every adder is collapsed.
        /// </summary>
        private void CheckAdderBNVisibility_Name()
        {
            if (xGrobal.GetGlobal().IsEditMode)
            {
                int iGroupsInUp = 0;
                int iGroupsInDown = 0;

                #region 分別計算UP、Down中的Group數目
                foreach (object o in StackPanel_Up.Children)
                {
                    if (o.GetType() == typeof(WEdit_Name))
                        iGroupsInUp++;
                }

                foreach (object o in StackPanel_Down.Children)
                {
                    if (o.GetType() == typeof(WEdit_Name))
                        iGroupsInDown++;
                }
                #endregion

                if (iGroupsInDown != 0)
                {
                    #region 分別判斷UP、Down中的Adder是否需要Show
                    int iUpGroupIndex = 0;
                    int iDownGroupIndex = 0;

                    foreach (object o in StackPanel_Up.Children)
                    {
                        if (o.GetType() == typeof(WEdit_Name))
                        {
                            iUpGroupIndex++;
                            (o as WEdit_Name).BN_GroupAdder.Visibility = Visibility.Collapsed;
                        }

                    }

                    foreach (object o in StackPanel_Down.Children)
                    {
                        if (o.GetType() == typeof(WEdit_Name))
                        {
                            iDownGroupIndex++;

                            // After the upper loop, iUpGroupIndex equals the number of name groups
                            // in the upper panel, so the sum is the total count of name groups.
                            if (iDownGroupIndex == iGroupsInDown && iUpGroupIndex + iDownGroupIndex < MAX_NAME)
                                (o as WEdit_Name).BN_GroupAdder.Visibility = Visibility.Visible;
                            else
                                (o as WEdit_Name).BN_GroupAdder.Visibility = Visibility.Collapsed;
                        }
                    }
                    #endregion
                }
                else
                {
                    #region  判斷UP中的Adder是否需要Show
                    int iUpGroupIndex = 0;

                    foreach (object o in StackPanel_Up.Children)
                    {
                        if (o.GetType() == typeof(WEdit_Name))
                        {
                            iUpGroupIndex++;

                            if (iUpGroupIndex == iGroupsInUp && iUpGroupIndex < MAX_NAME)
                                (o as WEdit_Name).BN_GroupAdder.Visibility = Visibility.Visible;
                            else
                                (o as WEdit_Name).BN_GroupAdder.Visibility = Visibility.Collapsed;

                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Applies the same last-group rule as CheckAdderBNVisibility_Name to organization editors,
        /// against MAX_ORGANIZATION.
        /// </summary>
        private void CheckAdderBNVisibility_Organization()
        {
            if (xGrobal.GetGlobal().IsEditMode)
            {
                int iGroupsInUp = 0;
                int iGroupsInDown = 0;
                #region 分別計算UP、Down中的Group數目

                foreach (object o in StackPanel_Up.Children)
                {
                    if (o.GetType() == typeof(WEdit_Organize))
                        iGroupsInUp++;

                }

                foreach (object o in StackPanel_Down.Children)
                {
                    if (o.GetType() == typeof(WEdit_Organize))
                        iGroupsInDown++;
                }
                #endregion

                if (iGroupsInDown != 0)
                {
                    #region 分別判斷UP、Down中的Adder是否需要Show
                    int iUpGroupIndex = 0;
                    int iDownGroupIndex = 0;

                    foreach (object o in StackPanel_Up.Children)
                    {
                        if (o.GetType() == typeof(WEdit_Organize))
                        {
                            iUpGroupIndex++;
                            (o as WEdit_Organize).BN_GroupAdder.Visibility = Visibility.Collapsed;
                        }

                    }

                    foreach (object o in StackPanel_Down.Children)
                    {
                        if (o.GetType() == typeof(WEdit_Organize))
                        {
                            iDownGroupIndex++;

                            if (iDownGroupIndex == iGroupsInDown && iUpGroupIndex + iDownGroupIndex < MAX_ORGANIZATION)
                                (o as WEdit_Organize).BN_GroupAdder.Visibility = Visibility.Visible;
                            else
                                (o as WEdit_Organize).BN_GroupAdder.Visibility = Visibility.Collapsed;
                        }
                    }
                    #endregion
                }
                else
                {
                    #region  判斷UP中的Adder是否需要Show
                    int iUpGroupIndex = 0;

                    foreach (object o in StackPanel_Up.Children)
                    {
                        if (o.GetType() == typeof(WEdit_Organize))
                        {
                            iUpGroupIndex++;

                            if (iUpGroupIndex == iGroupsInUp && iUpGroupIndex < MAX_ORGANIZATION)
                                (o as WEdit_Organize).BN_GroupAdder.Visibility = Visibility.Visible;
                            else
                                (o as WEdit_Organize).BN_GroupAdder.Visibility = Visibility.Collapsed;

                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Shows the title only on the first name group in display order. That is the first one in
        /// the upper panel, or the first one in the lower panel when the upper panel holds none.
        /// Every other name group has its title collapsed.
        /// </summary>
        private void CheckUIVisibility_Name()
        {
            //  當Group只有一個時，要顯示Title
            int iUpGroups = 0;
            int iDownGroups = 0;

            foreach (object o in StackPanel_Up.Children)
            {
                if (o.GetType() == typeof(WEdit_Name))
                {
                    iUpGroups++;

                    if (iUpGroups == 1)
                    {
                        (o as WEdit_Name).GroupTitle.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        (o as WEdit_Name).GroupTitle.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // Here iUpGroups is already the number of name groups in the upper panel, so the sum
            // reaches 1 only when no name group sits above this one.
            foreach (object o in StackPanel_Down.Children)
            {
                if (o.GetType() == typeof(WEdit_Name))
                {
                    iDownGroups++;

                    if (iUpGroups + iDownGroups == 1)
                    {
                        (o as WEdit_Name).GroupTitle.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        (o as WEdit_Name).GroupTitle.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        private void CheckUIVisibility_Organize()
        {
            //  當Group只有一個時，要顯示Title
            int iUpGroups = 0;
            int iDownGroups = 0;

            foreach (object o in StackPanel_Up.Children)
            {
                if (o.GetType() == typeof(WEdit_Organize))
                {
                    iUpGroups++;

                    if (iUpGroups == 1)
                    {
                        (o as WEdit_Organize).GroupTitle.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        (o as WEdit_Organize).GroupTitle.Visibility = Visibility.Collapsed;
                    }
                }
            }

            foreach (object o in StackPanel_Down.Children)
            {
                if (o.GetType() == typeof(WEdit_Organize))
                {
                    iDownGroups++;

                    if (iUpGroups + iDownGroups == 1)
                    {
                        (o as WEdit_Organize).GroupTitle.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        (o as WEdit_Organize).GroupTitle.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Raised by a name editor's adder button. It appends one more name group when a free slot
        /// remains below MAX_NAME.
        /// </summary>
        private void Name_AddGroup(object sender, RoutedEventArgs e)
        {
            AddList(SHARE_GROUP.NAME);
        }

        private void AddGroup_Organization(object sender, RoutedEventArgs e)
        {
            AddList(SHARE_GROUP.ORGANIZE);
        }

        /// <summary>
        /// Finds the sender among the name editors and removes its group from the clone and its
        /// editor from the panel. Name groups come first in both panels, so an editor's position
        /// among the name editors, counting the upper panel and then the lower one, is its index in
        /// the Name list. For example, with two name groups up and one down, deleting the lower one
        /// removes index 2 + 1 - 1 = 2.
        /// </summary>
        private void UserControl_Name_Delete(object sender, RoutedEventArgs e)
        {
            Int32 iUpGroupCount = 0;
            Int32 iDownGroupCount = 0;
            Int32 iUPIndex = 0;
            Int32 iDownIndex = 0;

            foreach (object o in StackPanel_Up.Children)
            {
                if (o.GetType() == typeof(WEdit_Name))
                {
                    iUpGroupCount++;

                    if (o == sender)
                    {
                        // iUpGroupCount counts only the name groups seen so far. Because name groups
                        // come before all others, iUpGroupCount - 1 is the group's index in the card's
                        // Name list.
                        xGrobal.GetGlobal().m_currentCardTemp.Name.Remove(iUpGroupCount - 1);

                        // This removal uses iUPIndex, which counts every child of the upper panel,
                        // while the card index above counts only name groups.
                        StackPanel_Up.Children.RemoveAt(iUPIndex);

                        StackPanel_Up.UpdateLayout();

                        // Refills the upper panel one element at a time from the front of the
                        // lower panel until it reaches Grid_Pic.Height or the lower panel is
                        // empty. The loop over Children ends right after this, because that
                        // collection has now changed.
                        while (StackPanel_Up.ActualHeight < Grid_Pic.Height && StackPanel_Down.Children.Count > 0)
                        {
                            MoveGroupFromDownPanelToUpPanel();
                        }
                        break;
                    }
                }
                iUPIndex += 1;
            }

            foreach (object o in StackPanel_Down.Children)
            {
                if (o.GetType() == typeof(WEdit_Name))
                {
                    iDownGroupCount++;

                    if (o == sender)
                    {
                        // Here iUpGroupCount holds the number of name groups in the upper panel,
                        // because the upper loop finished without finding the sender.
                        xGrobal.GetGlobal().m_currentCardTemp.Name.Remove(iUpGroupCount + iDownGroupCount - 1);

                        StackPanel_Down.Children.RemoveAt(iDownIndex);

                        StackPanel_Down.UpdateLayout();
                        break;
                    }
                }
                iDownIndex += 1;
            }

            CheckUIVisibility_Name();

            CheckAdderBNVisibility_Name();

            // Marks the clone as changed, so the next save writes the deletion.
            xGrobal.GetGlobal().EnableModify(true);

            // The tag shows the first name group's full name, which may now be another group's.
            GetSystem().GetEvent().NotifyPassEventFieldToTagofEdit(this, xGrobal.wParamMem.EditFirstGroupFullName, xGrobal.GetGlobal().m_currentCardTemp.Tag);
        }

        /// <summary>
        /// Mirrors UserControl_Name_Delete for organization editors. Unlike name deletion, it sends
        /// no tag message afterwards.
        /// </summary>
        private void UserControl_Organization_Delete(object sender, RoutedEventArgs e)
        {
            Int32 iUpGroupCount = 0;
            Int32 iDownGroupCount = 0;
            Int32 iUPIndex = 0;
            Int32 iDownIndex = 0;

            foreach (object o in StackPanel_Up.Children)
            {
                if (o.GetType() == typeof(WEdit_Organize))
                {
                    iUpGroupCount++;

                    if (o == sender)
                    {
                        // Here iUpGroupCount counts organization groups, giving the index into the
                        // Organization list.
                        xGrobal.GetGlobal().m_currentCardTemp.Organization.Remove(iUpGroupCount - 1);

                        StackPanel_Up.Children.RemoveAt(iUPIndex);

                        StackPanel_Up.UpdateLayout();

                        while (StackPanel_Up.ActualHeight < Grid_Pic.Height && StackPanel_Down.Children.Count > 0)
                        {
                            MoveGroupFromDownPanelToUpPanel();
                        }
                        break;
                    }
                }
                iUPIndex += 1;
            }

            foreach (object o in StackPanel_Down.Children)
            {
                if (o.GetType() == typeof(WEdit_Organize))
                {
                    iDownGroupCount++;

                    if (o == sender)
                    {
                        // The upper panel's organization count plus this panel's position among
                        // organization editors gives the index in the Organization list.
                        xGrobal.GetGlobal().m_currentCardTemp.Organization.Remove(iUpGroupCount + iDownGroupCount - 1);

                        StackPanel_Down.Children.RemoveAt(iDownIndex);

                        StackPanel_Down.UpdateLayout();
                        break;
                    }
                }
                iDownIndex += 1;
            }

            CheckUIVisibility_Organize();

            CheckAdderBNVisibility_Organization();

            xGrobal.GetGlobal().EnableModify(true);
        }


        /// <summary>
        /// Moves the first child of the lower panel to the end of the upper panel, so the overall
        /// order of groups is unchanged.
        /// </summary>
        private void MoveGroupFromDownPanelToUpPanel()
        {
            if (StackPanel_Down.Children.Count > 0)
            {
                UIElement o = StackPanel_Down.Children[0];
                StackPanel_Down.Children.RemoveAt(0);
                StackPanel_Up.Children.Add(o);

                // Updating both layouts right away keeps ActualHeight current for the while loops
                // in the callers, which test it after every move.
                StackPanel_Up.UpdateLayout();
                StackPanel_Down.UpdateLayout();
            }
        }

        /// <summary>
        /// Does the reverse of MoveGroupFromDownPanelToUpPanel. The last child of the upper panel
        /// becomes the first child of the lower panel.
        /// </summary>
        private void MoveGroupFromUpPanelToDownPanel()
        {
            if (StackPanel_Up.Children.Count > 0)
            {
                UIElement o = StackPanel_Up.Children[StackPanel_Up.Children.Count - 1];
                StackPanel_Up.Children.RemoveAt(StackPanel_Up.Children.Count - 1);
                StackPanel_Down.Children.Insert(0, o);

                StackPanel_Up.UpdateLayout();
                StackPanel_Down.UpdateLayout();
            }
        }

        /// <summary>
        /// Uses only the first free slot below the list's capacity. When every slot is taken, or
        /// the capacity is 0, nothing is added. It always returns 0.
        /// </summary>
        public int AddList(SHARE_GROUP sgCat)
        {
            switch (sgCat)
            {
                case SHARE_GROUP.NAME:           // for 名稱
                    #region 配置NAME群組

                    // Name[i] being null marks a free slot. The loop breaks after one group is
                    // added, so each call adds at most one group.
                    for (int i = 0; i < MAX_NAME; i++)
                    {
                        if (xGrobal.GetGlobal().m_currentCardTemp.Name[i] == null)
                        {
                            #region 在資料結構中新增Name欄位

                            // AddEmpty returns the index whose fields AllocNullField_Name fills
                            // in. The editor is then bound to Name[i], the slot found free above.
                            Int32 iGroupIndex = xGrobal.GetGlobal().m_currentCardTemp.Name.AddEmpty();

                            /* 儘管Group新增完成 , 仍要Allocate設定各Field , 不然會有Null問題 */
                            AllocNullField_Name(iGroupIndex);

                            #endregion

                            #region 配置UI

                            m_WEdit_Name = new WEdit_Name();
                            m_WEdit_Name.Name_Delete += new RoutedEventHandler(UserControl_Name_Delete);
                            m_WEdit_Name.Name_AddGroup += new RoutedEventHandler(Name_AddGroup);

                            WSGroup aNameGroup = xGrobal.GetGlobal().m_currentCardTemp.Name[i];

                            m_WEdit_Name.SetGroup(ref aNameGroup);

                            StackPanel_Up.UpdateLayout();
                            StackPanel_Down.UpdateLayout();

                            int iUpCount = 0;
                            int iDownCount = 0;
                            int iNormalCount = 0;

                            // iUpCount counts the name editors in the upper panel, while
                            // iNormalCount counts every child there of any type.
                            foreach (object o in StackPanel_Up.Children)
                            {
                                if (o.GetType() == typeof(WEdit_Name)) iUpCount++;
                                iNormalCount++;
                            }

                            foreach (object o in StackPanel_Down.Children)
                            {
                                if (o.GetType() == typeof(WEdit_Name)) iDownCount++;
                            }

                            // When the lower panel already holds name editors, the new one goes
                            // right after them. Otherwise, when the upper panel is empty, it goes
                            // up only if there is room, and to the front of the lower panel if
                            // not.
                            if (iDownCount != 0) StackPanel_Down.Children.Insert(iDownCount, m_WEdit_Name);
                            else if (iNormalCount == 0)
                            {
                                if (StackPanel_Up.ActualHeight < Grid_Pic.Height) StackPanel_Up.Children.Insert(iUpCount, m_WEdit_Name);
                                else StackPanel_Down.Children.Insert(0, m_WEdit_Name);
                            }
                            else
                            {
                                // Inserting after the upper panel's name editors keeps names ahead
                                // of organizations. Trailing elements are then pushed down until
                                // the upper panel fits.
                                StackPanel_Up.Children.Insert(iUpCount, m_WEdit_Name);

                                while (StackPanel_Up.ActualHeight > Grid_Pic.Height) MoveGroupFromUpPanelToDownPanel();

                                // Pulls one element back up, which matches the rule in
                                // InitialUIData_Name that the element crossing the height limit
                                // stays in the upper panel. For example, with Grid_Pic.Height 200,
                                // names at 100, an organization at 80 and a new name at 60, the
                                // upper panel reaches 240. The organization moves down, leaving
                                // 160, and then comes back up.
                                MoveGroupFromDownPanelToUpPanel();
                            }

                            CheckUIVisibility_Name();
                            CheckAdderBNVisibility_Name();

                            #endregion

                            break;
                        }
                    }

                    #endregion
                    break;
                case SHARE_GROUP.ORGANIZE:                           // for 機構
                    #region 配置ORGANIZATION群組

                    for (int i = 0; i < MAX_ORGANIZATION; i++)
                    {
                        if (xGrobal.GetGlobal().m_currentCardTemp.Organization[i] == null)
                        {
                            #region 在資料結構中新增Organize欄位

                            Int32 iGroupIndex = xGrobal.GetGlobal().m_currentCardTemp.Organization.AddEmpty();

                            /* 儘管Group新增完成 , 仍要Allocate設定各Field , 不然會有Null問題 */
                            AllocNullField_Organization(iGroupIndex);

                            #endregion

                            #region 配置UI

                            m_WEdit_Organize = new WEdit_Organize();
                            m_WEdit_Organize.Company_Delete += new RoutedEventHandler(UserControl_Organization_Delete);                       
                            m_WEdit_Organize.AddGroup_Organization += new RoutedEventHandler(AddGroup_Organization);

                            WSGroup aOrganizeGroup = xGrobal.GetGlobal().m_currentCardTemp.Organization[i];

                            m_WEdit_Organize.SetGroup(ref aOrganizeGroup);

                            StackPanel_Up.UpdateLayout();

                            // Only the upper layout is refreshed before the counts and the height
                            // test below.
                            int iUpOrganizeCount = 0;
                            int iDownOrganizeCount = 0;
                            int iUpNormalCount = 0;
                            int iUpNameCount = 0;
                            int iDownNameCount = 0;

                            // In this case iUpNormalCount counts the upper children that are
                            // neither name nor organization editors, which differs from
                            // iNormalCount in the name case.
                            foreach (object o in StackPanel_Up.Children)
                            {
                                if (o.GetType() == typeof(WEdit_Organize)) iUpOrganizeCount++;
                                else if (o.GetType() == typeof(WEdit_Name)) iUpNameCount++;
                                else iUpNormalCount++;
                            }

                            foreach (object o in StackPanel_Down.Children)
                            {
                                if (o.GetType() == typeof(WEdit_Organize)) iDownOrganizeCount++;
                                else if (o.GetType() == typeof(WEdit_Name)) iDownNameCount++;
                            }

                            // When the lower panel already holds organization editors, the new one
                            // goes after all of the lower panel's names and organizations.
                            if (iDownOrganizeCount != 0) StackPanel_Down.Children.Insert(iDownOrganizeCount + iDownNameCount, m_WEdit_Organize);
                            else if (iUpNormalCount == 0)
                            {
                                // Inserting at names + organizations puts the new organization
                                // after every existing group in the upper panel. In a full upper
                                // panel it goes first among the lower panel's organizations, after
                                // the names there.
                                if (StackPanel_Up.ActualHeight < Grid_Pic.Height) StackPanel_Up.Children.Insert(iUpNameCount + iUpOrganizeCount, m_WEdit_Organize);
                                else StackPanel_Down.Children.Insert(iDownNameCount, m_WEdit_Organize);
                            }
                            else
                            {
                                // Uses the same push-down and pull-back steps as the name case,
                                // with the insertion point after every name and organization
                                // editor in the upper panel.
                                StackPanel_Up.Children.Insert(iUpNameCount + iUpOrganizeCount, m_WEdit_Organize);

                                while (StackPanel_Up.ActualHeight > Grid_Pic.Height) MoveGroupFromUpPanelToDownPanel();

                                MoveGroupFromDownPanelToUpPanel();
                            }

                            CheckUIVisibility_Organize();
                            CheckAdderBNVisibility_Organization();
                            #endregion

                            break;
                        }
                    }
                    #endregion
                    break;
            }

            return 0;
        }

        /// <summary>
        /// The dialog offers .jpg files only. Any exception, whether from the dialog or from
        /// decoding the image, is caught before m_strLogoPath is assigned, so the previous logo and
        /// path stay in place.
        /// </summary>
        private void Button_Logo_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();

                dialog.DefaultExt = ".jpg";
                dialog.Filter = "JPEG documents (.jpg)|*.jpg";

                if (dialog.ShowDialog() == true)
                {
                    Button_Logo.Content = new Image { Source = new ImageSourceConverter().ConvertFrom(dialog.FileName) as ImageSource };

                    // Only a chosen file that was shown is kept until the next save, which attaches
                    // it to the card as its logo, and marks the card modified.
                    m_strLogoPath = dialog.FileName;
                    xGrobal.GetGlobal().EnableModify(true);
                }
            }
            catch(Exception ex)
            {
                // Failures are only written to WEdit.log at DEBUG level, and the user sees
                // nothing.
                GetWCSystem().WriteLog("WEdit.log", WSBUtility.LOG_LEVEL.DEBUG, "ReadPic Error, Because of:" + ex.Message);
            }
        }

        /// <summary>
        /// Without Ctrl held the wheel scrolls as usual. With Ctrl held, each wheel event changes
        /// the size by exactly 1 whatever its Delta, and a change that would leave the range 9 to
        /// 18 is skipped without a message. For example, at 18 a wheel-up sends nothing.
        /// </summary>
        private void ScrollView_PreMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // Only a positive Delta enlarges the font, and any other value shrinks it.
                if (e.Delta > 0)
                {
                    if (xGrobal.GetGlobal().g_GrobalFontSizeEdit < FONTSIZE_MAX)
                    {
                       xGrobal.GetGlobal().g_GrobalFontSizeEdit++;
                       SentFontChangeMsg();             
                    }
                }
                else
                {
                    if (xGrobal.GetGlobal().g_GrobalFontSizeEdit > FONTSIZE_MIN)
                    {
                       xGrobal.GetGlobal().g_GrobalFontSizeEdit--;
                       SentFontChangeMsg();
                    }
                }      
             
                // Ctrl+wheel zooms: the wheel is marked handled, so the view stays at its offset
                // instead of scrolling as well.
                ScrollView_Group.ScrollToVerticalOffset(ScrollView_Group.VerticalOffset);
                e.Handled = true;
            }           
        }

        /// <summary>
        /// Recomputes the category column width for the current edit size and stores it in
        /// xGrobal's gl_cate before broadcasting it. The broadcast goes through xGrobal's own event
        /// object, not through WSSystem's events.
        /// </summary>
        private void SentFontChangeMsg()
        {
            if (xGrobal.GetGlobal() != null)
            {
                xGrobal.GetGlobal().gl_cate = GetFontSizeChange_CateGridLength(xGrobal.GetGlobal().g_GrobalFontSizeEdit);
                xGrobal.GetGlobal().GetEvent().NotifyPassEventTextFontChange(this, xGrobal.GetGlobal().g_GrobalFontSizeEdit, xGrobal.GetGlobal().gl_cate);
            }                   
        }

        /// <summary>
        /// The width is the measured pixel width of the longest category name plus 21 pixels. For
        /// example, a name that measures 96 pixels gives a column of 117 pixels.
        /// </summary>
        public GridLength GetFontSizeChange_CateGridLength(int iFontSize)
        {
            return new GridLength(GetMaxUILength(m_MaxFieldString, iFontSize) + 21, GridUnitType.Pixel);
        }

        /// <summary>
        /// Measures with GDI+ in a bold font of the panel's font family. GraphicsUnit.Pixel makes
        /// iFontSize a pixel size, and the cast to int drops the fraction.
        /// </summary>
        public int GetMaxUILength(string strMaxString, int iFontSize)
        {
            System.Drawing.SizeF cur_size;
            // The 1×1 bitmap exists only to supply a Graphics object to measure with. The using
            // blocks dispose all three GDI+ objects.
            using (System.Drawing.Bitmap bitmapObject = new System.Drawing.Bitmap(1, 1))
            using (System.Drawing.Graphics graphicsObject = System.Drawing.Graphics.FromImage(bitmapObject))
            using (System.Drawing.Font fontObject = new System.Drawing.Font(this.FontFamily.Source, iFontSize, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel))
            {
                cur_size = graphicsObject.MeasureString(strMaxString, fontObject);
            }
            return (int)cur_size.Width;
        }

        /// <summary>
        /// Keeps the shared canvas tip informed of where the scrolled group area lies on screen and
        /// how far it is scrolled. When ScrollView_Group or the tip is not yet available, nothing
        /// is recorded.
        /// </summary>
        private void ScrollViewer_Change(object sender, ScrollChangedEventArgs e)
        {
            if (ScrollView_Group != null)
            {
                if (xGrobalCanvasTip.GetxGrobalCanvasTip() != null)
                {
                    #region 將ScrollView_Group在Viewer的左上角的所在相對於Viewer左上角的位置
                    // PointFromScreen(0,0) gives the screen origin in viewer coordinates, so
                    // negating it gives the viewer's top-left screen position. Adding the inner
                    // grid's margins then gives the position of the group area.
                    Point pos = ScrollView_Group.PointFromScreen(new Point(0, 0));
                    xGrobalCanvasTip.GetxGrobalCanvasTip().SetScrollGroupRelateToScreen(-pos.X + GridInnerSpace_Group.Margin.Left, -pos.Y + GridInnerSpace_Group.Margin.Top);
                    xGrobalCanvasTip.GetxGrobalCanvasTip().SetScrollGroupOffset(((ScrollViewer)sender).HorizontalOffset, ((ScrollViewer)sender).VerticalOffset);
                    #endregion
                }
            }
        }

        /// <summary>
        /// Does anything only in edit mode with a current project that is not read-only. Modified
        /// data goes to m_aNewCard for NEW and COPY, or back into m_currentCard for EDIT. An
        /// unmodified new card is deleted, and an unmodified EDIT session writes nothing.
        /// </summary>
        public void SaveUIDataToCurrentCard()
        {
            if (xGrobal.GetGlobal().IsEditMode)
            {
                if (WSSystem.GetSystem().GetCurrProject() != null)
                {
                    if (!WSSystem.GetSystem().GetCurrProject().IsReadOnly)
                    {
                        #region 讀入目前ImageEdit中標示的Field資料 ， 此時才會能讓xGrobal.GetGlobal().m_currentCardTemp有值

                        // This must come before IsModifyed(), because the image editor's data
                        // handling on DataSave runs before the modified flag is read.
                        GetSystem().GetEvent().NotifyPassEventFieldToImageofEdit(this, xGrobal.wParamMem.DataSave, null);

                        #endregion

                        if (xGrobal.GetGlobal().IsModifyed())
                        {
                            #region 若有動過再存檔
                            // Sets these on the clone so UpdateCard receives a card marked NORMAL
                            // and TCPY, whatever status the target had before, such as TMP_NEW
                            // from OnViewModeSwitch.
                            xGrobal.GetGlobal().m_currentCardTemp.CreateType = CARD_CREATE_TYPE.TCPY;
                            xGrobal.GetGlobal().m_currentCardTemp.CardStauts = CARD_STATUS.NORMAL;
                            xGrobal.GetGlobal().m_currentCardTemp.LastModifytime.ToLocalTime();
                            xGrobal.GetGlobal().m_currentCardTemp.UserFor = CARD_USE_FOR.TCPY;

                            // After a NEW or COPY card is saved, the session drops back to EDIT,
                            // so later saves go through the EDIT branch.
                            if (m_EditCmd == EditCmd.NEW || m_EditCmd == EditCmd.COPY)
                            {
                                if (m_aNewCard != null)
                                {
                                    m_aNewCard.UpdateCard(xGrobal.GetGlobal().m_currentCardTemp, false);

                                    if (!string.IsNullOrEmpty(m_strLogoPath)) m_aNewCard.UpdateImage(m_strLogoPath, WSCard.CardImageType.Logo);

                                    // The card is written to the project's database by its DBID
                                    // and then updated in the in-memory collection, so both hold
                                    // the edit.
                                    GetSystem().GetDB().SetCard(GetSystem().GetCurrProject().DBID, m_aNewCard);
                                    GetSystem().GetGlobalObj().CardCollection.Update(m_aNewCard);
                                    m_aNewCard = null;
                                    m_EditCmd = EditCmd.EDIT;
                                    xGrobal.GetGlobal().EnableModify(false);
                                }
                            }
                            else
                            {
                                // Copies the clone into the card it was cloned from in
                                // InitialCurrentCard. That keeps the collection's card untouched
                                // until a save.
                                xGrobal.GetGlobal().m_currentCard.UpdateCard(xGrobal.GetGlobal().m_currentCardTemp, false);

                                if (!string.IsNullOrEmpty(m_strLogoPath)) xGrobal.GetGlobal().m_currentCard.UpdateImage(m_strLogoPath, WSCard.CardImageType.Logo);

                                GetSystem().GetDB().SetCard(GetSystem().GetCurrProject().DBID, xGrobal.GetGlobal().m_currentCard);
                                GetSystem().GetGlobalObj().CardCollection.Update(xGrobal.GetGlobal().m_currentCard);
                                xGrobal.GetGlobal().EnableModify(false);
                            }

                            

                            #endregion
                        }
                        else
                        {
                            // An untouched new or copied card is removed from the system again,
                            // and the session returns to EDIT.
                            if (m_EditCmd == EditCmd.NEW || m_EditCmd == EditCmd.COPY)
                            {
                                if (WSSystem.GetSystem() != null)
                                {
                                    #region 若沒動過則不存檔
                                    m_aNewCard.CardStauts = CARD_STATUS.NORMAL;
                                    m_aNewCard.UserFor = CARD_USE_FOR.TCPY;
                                    WSSystem.GetSystem().DeleteCard(m_aNewCard, false, true);
                                    m_aNewCard = null;
                                    m_EditCmd = EditCmd.EDIT;
                                    xGrobal.GetGlobal().EnableModify(false);
                                    #endregion
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on messages from WEditToolBar that carry an xGrobal.wParamMem value. Initial
        /// is ignored.
        /// </summary>
        private void OnMsgPassToolBartoFieldofEdit(object sender, WSBSystem.EditViewEventArgs e)
        {
            if (sender.GetType() == typeof(WEditToolBar))
            {
                if (e.wParam.GetType() == typeof(xGrobal.wParamMem))
                {            
                    switch ((xGrobal.wParamMem)e.wParam)
                    {
                        case xGrobal.wParamMem.DataSave:
                            {
                                /* Save */
                                SaveUIDataToCurrentCard();
                            }
                            break;
                        case xGrobal.wParamMem.Initial:
                            break;
                        // Saves before the image and tag views are told to go back, passing them
                        // the toolbar's original arguments.
                        case xGrobal.wParamMem.BackVM:
                            {
                                /* Save */
                                SaveUIDataToCurrentCard();

                                GetSystem().GetEvent().NotifyPassEventFieldToImageofEdit(this, xGrobal.wParamMem.BackVM, e);
                                GetSystem().GetEvent().NotifyPassEventFieldToTagofEdit(this, xGrobal.wParamMem.BackVM, e);
                            }
                            break;
                        case xGrobal.wParamMem.Recovery:
                            {
                               
                                // Edits live only in the clone, so taking a fresh clone from the
                                // collection's unchanged card throws away unsaved changes. The tag
                                // and image views are then told to show the restored data.
                                InitialCurrentCard();
                                GetSystem().GetEvent().NotifyPassEventFieldToTagofEdit(this, xGrobal.wParamMem.EditFirstGroupFullName, xGrobal.GetGlobal().m_currentCardTemp.Tag);
                                GetSystem().GetEvent().NotifyPassEventFieldToImageofEdit(this, xGrobal.wParamMem.Recovery, null);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on DataSave from TagView or TagViewTagItem. Other wParamMem values are
        /// ignored.
        /// </summary>
        private void OnMsgPassTagtoFieldofEdit(object sender, WSBSystem.EditViewEventArgs e)
        {
            if (sender.GetType() == typeof(TagView) || sender.GetType() == typeof(TagViewTagItem))
            {
                if (e.wParam.GetType() == typeof(xGrobal.wParamMem))
                {
                    xGrobal.wParamMem iType = (xGrobal.wParamMem)e.wParam;

                    switch (iType)
                    {
                        case xGrobal.wParamMem.DataSave:
                            {
                                SaveUIDataToCurrentCard();
                                // Saves first, then points m_currentCard at whatever card is now
                                // current in the collection before rebuilding, so the next edit
                                // session targets that card.
                                if (GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() != null)
                                    xGrobal.GetGlobal().m_currentCard = GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();
                                GetSystem().GetEvent().NotifyPassEventFieldToToolBarofEdit(this, xGrobal.wParamMem.CheckPage, null);
                                InitialCurrentCard();
                            }
                            break;
                        default: break;
                    }
                }
            } 
        }           

        /// <summary>
        /// Acts only on RecognitionAgain from ImageEdit or ImageEdit_ToolBar, with an
        /// xGrobal.lParamMem marking its start or end. PartitialSelect_Add is ignored.
        /// </summary>
        private void OnMsgPassImagetoFieldofEdit(object sender, WSBSystem.EditViewEventArgs e)
        {
            if (sender.GetType() == typeof(ImageEdit) || sender.GetType() == typeof(ImageEdit_ToolBar))
            {
                if (e.wParam.GetType() == typeof(xGrobal.wParamMem))
                {
                    switch ((xGrobal.wParamMem)e.wParam)
                    {
                        case xGrobal.wParamMem.PartitialSelect_Add:
                            break;
                        case xGrobal.wParamMem.RecognitionAgain:
                            {
                                if (e.lParam.GetType() == typeof(xGrobal.lParamMem))
                                {
                                    // Runs at both start and end, so every group of the clone has
                                    // all its fields while recognition writes into them and before
                                    // the UI binds to them again.
                                    InitialAllocEveryNullField();

                                    switch ((xGrobal.lParamMem)e.lParam)
                                    {
                                        case xGrobal.lParamMem.Start://Recognition Start
                                            GetSystem().GetEvent().NotifyPassEventFieldToToolBarofEdit(this, xGrobal.wParamMem.RecognitionAgain, xGrobal.lParamMem.Start);
                                            break;
                                        case xGrobal.lParamMem.End://Recognition over
                                            GetSystem().GetEvent().NotifyPassEventFieldToToolBarofEdit(this, xGrobal.wParamMem.RecognitionAgain, xGrobal.lParamMem.End);
                                            // Clears and rebuilds the UI from the existing clone
                                            // instead of calling InitialCurrentCard, which would
                                            // take a fresh clone and lose the recognition results.
                                            InitialValue();
                                            InitialUIData();
                                            break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only while the edit view is shown. Pending edits are saved before the panel is
        /// rebuilt, so recloning does not discard them.
        /// </summary>
        private void WEditPanel_OnCategoryChange(object sender, WSBSystem.CategoryChangeEventArgs e)
        {
            if (xGrobal.GetGlobal().IsEditView)
            {
                // Arms one full rebuild on the next Save collection change in an EDIT session.
                m_bIsCatChangeStart = true;

                SaveUIDataToCurrentCard();
                GetSystem().GetEvent().NotifyPassEventFieldToToolBarofEdit(this, xGrobal.wParamMem.CheckPage, null);
                InitialCurrentCard();
                GetSystem().GetEvent().NotifyPassEventFieldToTagofEdit(this, xGrobal.wParamMem.CategoryChange, null);
                GetSystem().GetEvent().NotifyPassEventFieldToImageofEdit(this, xGrobal.wParamMem.CategoryChange, null);
            } 
        }

        /// <summary>
        /// Matches CardCollectionChangeDelegateMethod, so Dispatcher.BeginInvoke can call it with
        /// an object array of arguments.
        /// </summary>
        public delegate void CardCollectionChangeDelegate(object o, CardCollectionChangeEventArgs myArg);

        /// <summary>
        /// Runs on the panel's dispatcher and reacts only to Save actions while the edit view is
        /// shown.
        /// </summary>
        public void CardCollectionChangeDelegateMethod(object o, CardCollectionChangeEventArgs CardCollectionChangeArg)
        {
            if (xGrobal.GetGlobal().IsEditView)
            {
                if (CardCollectionChangeArg.action == CardCollectionArgActions.Save)
                {
                    #region 因編輯模式下的儲存會造成卡片切換 , 使此時Tag相關零件中變成選擇別的名片 故要用選回原來名片的對策來回復正常
                    // Points m_currentCard at the collection's current card, then selects
                    // m_aNewCard alone at index 0 and rebuilds the panel.
                    if (m_EditCmd == EditCmd.COPY || m_EditCmd == EditCmd.NEW)
                    {
                        if (GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() != null)
                            xGrobal.GetGlobal().m_currentCard = GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();

                        List<WSCard> rListCard = new List<WSCard>();
                        rListCard.Add(m_aNewCard);
                        GetSystem().GetGlobalObj().CardCollection.SetSelectCards(rListCard, 0);

                        GetSystem().GetEvent().NotifyPassEventFieldToToolBarofEdit(this, xGrobal.wParamMem.CheckPage, null);
                        InitialCurrentCard();
                        GetSystem().GetEvent().NotifyPassEventFieldToTagofEdit(this, xGrobal.wParamMem.AddData, null);
                        GetSystem().GetEvent().NotifyPassEventFieldToImageofEdit(this, xGrobal.wParamMem.AddData, null);
                    }
                    else
                    #endregion
                    {
                        // Only the first Save notification after a category change rebuilds the
                        // panel and the image view. Every Save notification refreshes the toolbar
                        // page and the tag view.
                        if (m_bIsCatChangeStart)
                        {
                            InitialCurrentCard();
                            GetSystem().GetEvent().NotifyPassEventFieldToImageofEdit(this, xGrobal.wParamMem.CollectionChange, null);

                            m_bIsCatChangeStart = false;
                        }
                        GetSystem().GetEvent().NotifyPassEventFieldToToolBarofEdit(this, xGrobal.wParamMem.CheckPage, null);
                        GetSystem().GetEvent().NotifyPassEventFieldToTagofEdit(this, xGrobal.wParamMem.CollectionChange, CardCollectionChangeArg.Card);
                    }
                }
            }
        }

        /// <summary>
        /// BeginInvoke queues the handler on the panel's dispatcher instead of running it inline.
        /// The handler receives this panel as its sender, not the original sender.
        /// </summary>
        void WEditPanel_OnCardCollectionChange(object sender, CardCollectionChangeEventArgs e)
        {
            object[] args = { this, e };
            this.Dispatcher.BeginInvoke(new CardCollectionChangeDelegate(CardCollectionChangeDelegateMethod), args);
        }

        /// <summary>
        /// Acts only in the edit view and only when the event names a card. The rebuild uses the
        /// collection's current card, not e.rCard.
        /// </summary>
        void WEditPanel_OnCardSelectedChange(object sender, CardSelectChangeEventArgs e)
        {
            if (xGrobal.GetGlobal().IsEditView)
            {
                if (e.rCard != null)
                {
                    if (GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() != null)
                        xGrobal.GetGlobal().m_currentCard = GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();

                    GetSystem().GetEvent().NotifyPassEventFieldToToolBarofEdit(this, xGrobal.wParamMem.CheckPage, null);
                    InitialCurrentCard();
                }
            } 
        }

        /// <summary>
        /// Leaving edit mode only clears IsEditView. Entering it sets IsEditView and, when a
        /// project exists, prepares the session according to whether the project is read-only and
        /// which command was given.
        /// </summary>
        private void OnViewModeSwitch(object sender, WSBSystem.SwitchModeEventArgs e)
        {
            if (e.CurrentVM == WSBSystem.ViewMode.EDIT_MODE)
            {
                xGrobal.GetGlobal().IsEditView = true;

                if (WSBSystem.WSSystem.GetSystem() != null)
                {
                    if (WSBSystem.WSSystem.GetSystem().GetCurrProject() != null)
                    {
                        if (WSBSystem.WSSystem.GetSystem().GetCurrProject().IsReadOnly)
                        {
                            // A read-only project shows the current card without edit rights.
                            // m_EditCmd is not changed in this path.
                            xGrobal.GetGlobal().IsEditMode = false;
                            InitialCurrentCard();
                        }
                        else
                        {
                            #region 進入編輯模式所要做的事
                            xGrobal.GetGlobal().IsEditMode = true;
                            switch (e.Cmd)
                            {
                                // NEW first saves any session still open in edit mode, then makes
                                // an empty temporary card in the current category and label.
                                case EditCmd.NEW:

                                    if (e.PreVM == WSBSystem.ViewMode.EDIT_MODE)
                                        SaveUIDataToCurrentCard();

                                    // The card starts as TMP_NEW and TMPNEW.
                                    // SaveUIDataToCurrentCard later either stores it or deletes
                                    // it.
                                    m_aNewCard = new WSCard(WSBKernel.CARD_USE_FOR.NORMAL,
                                                                GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().ID,
                                                                GetSystem().GetGlobalObj().CardCollection.GetCurrentLabel(),
                                                                CARD_STATUS.TMP_NEW,
                                                                CARD_SIDE_TYPE.NORMAL_CARD,
                                                                CARD_CREATE_TYPE.TMPNEW);

                                    // The card is added to the system right away, so it exists
                                    // even before any edit is made.
                                    GetSystem().AddCard(ref m_aNewCard, false, true);
                                    break;
                                case EditCmd.COPY:

                                    if (e.PreVM == WSBSystem.ViewMode.EDIT_MODE)
                                        SaveUIDataToCurrentCard();

                                    // COPY starts from the collection's current card through
                                    // CloneSameCompany. When no card is selected, it falls back to
                                    // the same empty card as NEW.
                                    xGrobal.GetGlobal().m_currentCard = GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();

                                    if (xGrobal.GetGlobal().m_currentCard != null)
                                        m_aNewCard = xGrobal.GetGlobal().m_currentCard.CloneSameCompany(); 
                                    else
                                        m_aNewCard = new WSCard(WSBKernel.CARD_USE_FOR.NORMAL,
                                                                GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().ID,
                                                                GetSystem().GetGlobalObj().CardCollection.GetCurrentLabel(),
                                                                CARD_STATUS.TMP_NEW,
                                                                CARD_SIDE_TYPE.NORMAL_CARD,
                                                                CARD_CREATE_TYPE.TMPNEW);
                                    GetSystem().AddCard(ref m_aNewCard, false, true);
                                    break;
                                case EditCmd.EDIT:
                                    // As in NEW and COPY, pending edits (and a pending new card)
                                    // are saved before the panel is rebuilt.
                                    if (e.PreVM == WSBSystem.ViewMode.EDIT_MODE)
                                        SaveUIDataToCurrentCard();

                                    InitialCurrentCard();
                                    break;
                            }
                            #endregion

                            // The command is stored only after the switch, and only where a card
                            // can be made (not in a read-only project). A save done in a case above
                            // therefore still runs under the previous command, which is what lets a
                            // pending new card be stored or dropped before a new one replaces it.
                            m_EditCmd = e.Cmd;
                        }

                        // The toolbar, image and tag views are told to set up for the edit view in
                        // both read-only and writable projects.
                        GetSystem().GetEvent().NotifyPassEventFieldToToolBarofEdit(this, xGrobal.wParamMem.CheckPage, null);
                        GetSystem().GetEvent().NotifyPassEventFieldToImageofEdit(this, xGrobal.wParamMem.Initial, null);
                        GetSystem().GetEvent().NotifyPassEventFieldToTagofEdit(this, xGrobal.wParamMem.Initial, null);
                    }
                }
            }
            else
                xGrobal.GetGlobal().IsEditView = false;
        }
    }
}
