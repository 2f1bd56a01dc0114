/*
 * Edits the "other" group of the card held in m_currentCardTemp: one company row (CN) plus a list
 * of nickname rows, with an adder made of a category combo and a text box. InitialElement resets
 * the layout and adder, then InitialUIData_Other fills CN and appends one WEditUintData row per
 * nickname. Typing into the adder and pressing Tab or leaving the box adds a nickname field and
 * its row; deleting a row removes the field at the same index. Rows are only ever added alongside
 * NickName entries and in the same order, and deletion relies on that alignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;


namespace WSAEdit
{
    /// <summary>
    /// WEdit_Other.xaml 的互動邏輯
    /// </summary>
    public partial class WEdit_Other : UserControl
    {
        
        /// <summary>
        /// Holds the most recently created nickname row; each new row replaces it.
        /// </summary>
        private WEditUintData m_WEditUintData = null;

        public WEdit_Other()
        {   
            InitializeComponent();            
        }

        private void WEdit_Other_Loaded(object sender, RoutedEventArgs e)
        {
            // Handlers are added on every Loaded event and removed on Unloaded; a repeated load
            // empties the category combo before filling it again.
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);
            
            if (WSBSystem.WSSystem.GetSystem() != null)
            {
                if (WSBSystem.WSSystem.GetSystem().GetDisplayCard() != null)
                {
                    // ConvertStringToFieldCatID maps the combo text back to an ID using this same
                    // NICK list, so both must use the same group.
                    System.Collections.Generic.List<WSBKernel.WCFieldCateID> CategoryIdlist = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP.NICK);
                    Adder.theCombo.Items.Clear();
                    for (int i = 0; i < CategoryIdlist.Count; i++)
                        Adder.theCombo.Items.Add(WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(CategoryIdlist[i]).ToString());

                    GroupTitle.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().GroupName(WSBKernel.SHARE_GROUP.OTHER).ToString(); 
                }
            }
        }

        private void WEdit_Other_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
        }

        /// <summary>
        /// Reapplies the shared category width to the same columns InitialElement sets, keeping the
        /// layout after a font change.
        /// </summary>
        private void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            Adder.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
            CN.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
        }

        #region @@WEM_STRUCT
        /// <summary>
        /// Every row and the company field are tagged with the OTHER share group.
        /// </summary>
        private WSBKernel.SHARE_GROUP GetCurrentShareGroup() { return WSBKernel.SHARE_GROUP.OTHER; }
        #endregion

        #region @@ PUBLIC FUNCTIONS
        /// <summary>
        /// Rebuilds the rows from m_currentCardTemp. In edit mode the key and focus handlers are
        /// removed and added again on every call, so each runs once.
        /// </summary>
        public void InitialElement()
        {
            StackPanelData.Children.Clear();
            // The adder shows its category in column 1 and hides column 0, while CN does the
            // reverse; both visible category columns get gl_cate.
            GridLength Zero = new GridLength(0, GridUnitType.Pixel);            
            Adder.Grid_DataFrame.ColumnDefinitions[0].Width = Zero;   
            Adder.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
            CN.Grid_DataFrame.ColumnDefinitions[1].Width = Zero;
            CN.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            // Each rebuild starts the combo at its first category.
            Adder.theCombo.SelectedIndex = 0;
            GroupTitle.Visibility = System.Windows.Visibility.Visible;
            BorderOther.Visibility = System.Windows.Visibility.Visible;
            if (xGrobal.GetGlobal().IsEditMode)
            {
                Adder.Visibility = System.Windows.Visibility.Visible;
                Adder.theText.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(theText_PreviewKeyDown);
                Adder.theText.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(theText_PreviewKeyDown);
                Adder.theText.LostFocus -= new RoutedEventHandler(theText_LostFocus_OtherAdd);
                Adder.theText.LostFocus += new RoutedEventHandler(theText_LostFocus_OtherAdd);
            }
            else
            {
                Adder.Visibility = System.Windows.Visibility.Collapsed;
            }

            //Add other group items in wedit_other.            
            InitialUIData_Other();
        }
        #endregion

        #region @@​ EDIT VIEW FUNCTIONS
        private void InitialUIData_Other()
        {
            // The company field is read from the temporary card, so edits go to m_currentCardTemp
            // and not to the stored card.
            WSBKernel.WSField aField = xGrobal.GetGlobal().m_currentCardTemp.CorprationNum;
            // In edit mode the company row is always shown, with a new empty field given to the card
            // when it has none; in view mode it is filled from the card's, or emptied.
            if (xGrobal.GetGlobal().IsEditMode)
            {
                if (aField == null) xGrobal.GetGlobal().m_currentCardTemp.CorprationNum = aField = new WSBKernel.WSField(WSBKernel.WCFieldID.RECMR_CRD_OTHER_COMPANY);  
                AddUintData_CN(ref aField);
            }
            else
            {
                if (aField != null)
                    AddUintData_CN(ref aField);
                else
                {
                    // With no company field in view mode, CN still receives the null field and its
                    // text is cleared, so a previous card's value does not stay on screen.
                    CN.SetCurrentField(ref aField);
                    CN.theText.Text = "";
                }
            }

            if (xGrobal.GetGlobal().m_currentCardTemp.NickName.Count > 0)
            {
                for (int index = 0; index < xGrobal.GetGlobal().m_currentCardTemp.NickName.Count; index++)
                {
                    WSBKernel.WSField aNickField = xGrobal.GetGlobal().m_currentCardTemp.NickName[index];
                    AddUintData_NickName(ref aNickField);
                }
            }

            // The group is hidden only in view mode and only when the card has neither a company
            // field nor a nickname.
            if (xGrobal.GetGlobal().m_currentCardTemp.CorprationNum == null && xGrobal.GetGlobal().m_currentCardTemp.NickName.Count == 0)
            {   
                if (xGrobal.GetGlobal().IsEditMode == false)
                {
                    GroupTitle.Visibility = Visibility.Collapsed;
                    BorderOther.Visibility = Visibility.Collapsed;                        
                }
            }
        }

        /// <summary>
        /// Wires the row's Delete to UserControl_Other_Delete and appends it at the end of the
        /// panel, matching the nickname's position in NickName. Clearing the adder text afterwards
        /// means a typed value is added only once.
        /// </summary>
        public void AddUintData_NickName(ref WSBKernel.WSField wsField)
        {   
            m_WEditUintData = new WEditUintData();
            m_WEditUintData.Delete += new RoutedEventHandler(UserControl_Other_Delete);
            m_WEditUintData.SetCurrentShareGroup(GetCurrentShareGroup());
            m_WEditUintData.SetField(ref wsField);
            StackPanelData.Children.Add(m_WEditUintData);
            Check_StackAdderShow();
            Adder.theText.Text = "";
        }

        public void AddUintData_CN(ref WSBKernel.WSField wsField)
        {
            CN.SetCurrentShareGroup(GetCurrentShareGroup());
            CN.SetCurrentField(ref wsField);
            
            // The adder's visibility is recalculated here and after each nickname row.
            Check_StackAdderShow();
            Adder.theText.Text = "";
        }

        #endregion

        #region @@VM ADD PROCESS
        /// <summary>
        /// The category comes from the combo's displayed text, and an unknown name falls back to
        /// NICK. The field is appended to NickName before its row is added, keeping the row and
        /// list indexes aligned.
        /// </summary>
        private void FieldAdd()
        {          
            
            string strCurrentCateName = Adder.theCombo.SelectionBoxItem.ToString();
            string strCurrentValue = Adder.theText.Text;
            WSBKernel.WCFieldCateID aID = ConvertStringToFieldCatID(strCurrentCateName);
            WSBKernel.WCFieldID aFieldId = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(aID);            
            WSBKernel.WSField aIDField = new WSBKernel.WSField(aFieldId, strCurrentValue);
            
            xGrobal.GetGlobal().m_currentCardTemp.NickName.Add(aIDField);            
            AddUintData_NickName(ref aIDField);
        }

        /// <summary>
        /// Leaving the box adds the typed text unless it is empty or the pointer is over the combo
        /// or a row's delete button. Choosing a category or deleting a row therefore does not add a
        /// half-typed value.
        /// </summary>
        void theText_LostFocus_OtherAdd(object sender, RoutedEventArgs e)
        {
            bool isAddDataClickButton_Delete = false;
            foreach (object obj in StackPanelData.Children)
            {
                WEditUintData CurrentObj = (WEditUintData)obj;
                if (CurrentObj.BN_DeleteElement.IsMouseOver)
                    isAddDataClickButton_Delete = true;
            }

            if (Adder.theText.Text != "" && Adder.theCombo.IsMouseOver == false && isAddDataClickButton_Delete == false)
            {
                FieldAdd();
            }
        }

        /// <summary>
        /// Tab is always consumed here. With text present, focus stays in the box and the value is
        /// added; the box is then empty for the next entry. With no text, focus moves on to the
        /// next control.
        /// </summary>
        void theText_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                e.Handled = true;

                if (Adder.theText.Text != "")
                {
                    Adder.theText.Focus();
                    FieldAdd();
                }
                else
                    Adder.theText.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Returns the first NICK category whose display name equals the text, or NICK when none
        /// matches.
        /// </summary>
        private WSBKernel.WCFieldCateID ConvertStringToFieldCatID(String strCurrentFieldID)
        {
            System.Collections.Generic.List<WSBKernel.WCFieldCateID> CategoryIdlist = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP.NICK);
            WSBKernel.WCFieldCateID aID = WSBKernel.WCFieldCateID.NICK;
            for (int i = 0; i < CategoryIdlist.Count; i++)
            {
                if (strCurrentFieldID == WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(CategoryIdlist[i]).ToString())
                {
                    aID = CategoryIdlist[i];
                    break;
                }
            }
            return aID;
        }
        
        /// <summary>
        /// The sender's position in the panel is used as the index into NickName, which holds only
        /// because rows and fields are kept in the same order. The adder is shown afterwards
        /// because one row fewer is now present.
        /// </summary>
        private void UserControl_Other_Delete( object sender, RoutedEventArgs e)
        {
            int IDNum = 0;
            foreach (object obj in StackPanelData.Children)
            {
                if (obj == sender)
                {
                    xGrobal.GetGlobal().m_currentCardTemp.NickName.RemoveAt(IDNum);                    
                    StackPanelData.Children.RemoveAt(IDNum);
                    xGrobal.GetGlobal().EnableModify(true);
                    Grid_AddData.Visibility = Visibility.Visible;                    
                    break;
                }
                IDNum++;
            }
        }
        #endregion

        #region @@MOUSE EFFECT
        
        /// <summary>
        /// 新增欄偵測是否要顯示
        /// </summary>
        private void Check_StackAdderShow()
        {
            if (xGrobal.GetGlobal() != null)
            {
                if (xGrobal.GetGlobal().m_currentCardTemp != null)
                {
                    // Counts rows, not fields. For example, with MaxCount 3 the adder shows at 2
                    // rows and is hidden at 3.
                    if (StackPanelData.Children.Count < xGrobal.GetGlobal().m_currentCardTemp.NickName.MaxCount)
                    {
                        Grid_AddData.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        Grid_AddData.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }
        #endregion
    }
}
