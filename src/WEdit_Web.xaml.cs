/*
 * Shows and edits the web pages of the card in xGrobal's m_currentCardTemp. InitialElement
 * rebuilds one WEditUintData_MailLink row for each entry of the card's Web list and, in edit mode,
 * sets up the adder row. LostFocus or Tab commits the adder text through FieldAdd, and a row's
 * delete removes the same index from Web and from the panel, so the list and the rows must stay in
 * the same order. Loaded fills the category combo and hooks the shared font event, which Unloaded
 * unhooks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WSBKernel;

namespace WSAEdit
{
    /// <summary>
    /// WEdit_Web.xaml 的互動邏輯: the web pages of the card, built as WEdit_Email is.
    /// </summary>
    public partial class WEdit_Web : UserControl
    {
        public WEdit_Web()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The combo lists the display names of the WEB categories in the order
        /// GetCateIDbyShareGroup gives them; ConvertStringToFieldCatID maps a chosen name back
        /// through the same lookup.
        /// </summary>
        private void WEdit_Web_Loaded(object sender, RoutedEventArgs e)
        {
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);

            if (WSBSystem.WSSystem.GetSystem() != null)
            {
                if (WSBSystem.WSSystem.GetSystem().GetDisplayCard() != null)
                {
                    GroupTitle.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().GroupName(SHARE_GROUP.WEB).ToString();
                    List<WCFieldCateID> wcFieldCateIDs = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.WEB);
                    Adder.theCombo.Items.Clear();
                    for (int i = 0; i < wcFieldCateIDs.Count; i++)
                        Adder.theCombo.Items.Add(WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(wcFieldCateIDs[i]).ToString());
                }
            }
        }

        private void WEdit_Web_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
        }

        /// <summary>
        /// Only lParam, the category column width, is used here. Keeping it in gl_cate lets
        /// InitialElement give the adder the same width when the section is rebuilt.
        /// </summary>
        void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            xGrobal.GetGlobal().gl_cate = (GridLength)e.lParam;
            Adder.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
        }

        WEditUintData_MailLink m_WEditUintData_MailLink = null;

        SHARE_GROUP GetCurrentShareGroup()
        {
            return SHARE_GROUP.WEB;
        }

        #region Initial
        public void InitialElement()
        {
            StackPanelData.Children.Clear();

            // Column 0 of the adder is closed to zero width and column 1 takes the shared category
            // width.
            Adder.Grid_DataFrame.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
            Adder.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
            Adder.theCombo.SelectedIndex = 0;

            GroupTitle.Visibility = Visibility.Visible;
            BorderWeb.Visibility = Visibility.Visible;
            if (xGrobal.GetGlobal().IsEditMode)
            {
                Adder.Visibility = Visibility.Visible;
                // Each handler is removed before it is added, so calling InitialElement again does
                // not attach it twice; removing a handler that was never attached does nothing.
                Adder.theText.PreviewKeyDown -= new KeyEventHandler(theText_PreviewKeyDown);
                Adder.theText.PreviewKeyDown += new KeyEventHandler(theText_PreviewKeyDown);
                Adder.theText.LostFocus -= new RoutedEventHandler(theText_LostFocus_WebAdd);
                Adder.theText.LostFocus += new RoutedEventHandler(theText_LostFocus_WebAdd);
            }
            else
            {
                Adder.Visibility = Visibility.Collapsed;
            }

            // With no entries the section stays visible in edit mode, so that one can be added,
            // and is hidden in browse mode.
            if (xGrobal.GetGlobal().m_currentCardTemp.Web.Count > 0)
            {
                for (int i = 0; i < xGrobal.GetGlobal().m_currentCardTemp.Web.Count; i++)
                {
                    WSField currentWeb = xGrobal.GetGlobal().m_currentCardTemp.Web[i];
                    AddUintData(ref currentWeb);
                }
            }
            else if (!xGrobal.GetGlobal().IsEditMode)
            {
                GroupTitle.Visibility = Visibility.Collapsed;
                BorderWeb.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region Add
        public void AddUintData(ref WSField wsField)
        {
            m_WEditUintData_MailLink = new WEditUintData_MailLink();
            m_WEditUintData_MailLink.MailDelete += new RoutedEventHandler(UserControl_Web_Delete);
            m_WEditUintData_MailLink.SetCurrentShareGroup(GetCurrentShareGroup());
            m_WEditUintData_MailLink.SetField(ref wsField);
            StackPanelData.Children.Add(m_WEditUintData_MailLink);
            Check_StackAdderShow();
            // Clearing the text means a later LostFocus or Tab, both of which test for empty text,
            // will not add the same value again.
            Adder.theText.Text = "";
        }

        private void FieldAdd()
        {
            WCFieldCateID theWCFieldCateID = ConvertStringToFieldCatID(Adder.theCombo.SelectionBoxItem.ToString());
            // The new ID is one not yet used on the card for the chosen category, so the field
            // must be in Web before another ID is asked for.
            WCFieldID fieldID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(theWCFieldCateID);
            WSField wsField = new WSField(fieldID, Adder.theText.Text);

            // The field goes into Web before its row, so list and row indexes stay in step.
            xGrobal.GetGlobal().m_currentCardTemp.Web.Add(wsField);
            AddUintData(ref wsField);
        }

        /// <summary>
        /// Clicking the combo or a row's delete button also takes focus from the text box. The
        /// IsMouseOver checks keep those clicks from committing the typed text.
        /// </summary>
        void theText_LostFocus_WebAdd(object sender, RoutedEventArgs e)
        {
            bool bIsDelete = false;
            foreach (WEditUintData_MailLink aRow in StackPanelData.Children)
            {
                if (aRow.BN_DeleteElement.IsMouseOver)
                    bIsDelete = true;
            }

            if (Adder.theText.Text != "" && Adder.theCombo.IsMouseOver == false && bIsDelete == false)
                FieldAdd();
        }

        /// <summary>
        /// Setting Handled stops the normal Tab move. With text, focus stays in the adder for the
        /// next entry; with none, focus moves on.
        /// </summary>
        void theText_PreviewKeyDown(object sender, KeyEventArgs e)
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
        #endregion

        /// <summary>
        /// Returns the first WEB category whose display name matches, or the first category when
        /// none does. The list must not be empty, because index 0 is read first.
        /// </summary>
        WCFieldCateID ConvertStringToFieldCatID(string strCurrentFieldID_Web)
        {
            List<WCFieldCateID> wcFieldCateIDs = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.WEB);
            WCFieldCateID currentWCFieldCateID = wcFieldCateIDs[0];
            for (int i = 0; i < wcFieldCateIDs.Count; i++)
            {
                if (strCurrentFieldID_Web == WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(wcFieldCateIDs[i]).ToString())
                {
                    currentWCFieldCateID = wcFieldCateIDs[i];
                    break;
                }
            }
            return currentWCFieldCateID;
        }

        #region Delete
        /// <summary>
        /// The row's position in the panel is also the index removed from Web. The adder is shown
        /// again because a slot is now free, and the card is marked modified. break ends the loop
        /// because the panel's children have just changed.
        /// </summary>
        void UserControl_Web_Delete(object sender, RoutedEventArgs e)
        {
            int i = 0;
            foreach (var aRow in StackPanelData.Children)
            {
                if (aRow == sender)
                {
                    xGrobal.GetGlobal().m_currentCardTemp.Web.RemoveAt(i);
                    StackPanelData.Children.RemoveAt(i);
                    Grid_AddData.Visibility = Visibility.Visible;
                    xGrobal.GetGlobal().EnableModify(true);
                    break;
                }
                i++;
            }
        }
        #endregion

        /// <summary>
        /// The adder shows only while there are fewer rows than Web.MaxCount; if MaxCount were 3,
        /// adding the third row would hide it.
        /// </summary>
        void Check_StackAdderShow()
        {
            if (xGrobal.GetGlobal().m_currentCardTemp != null)
            {
                if (StackPanelData.Children.Count < xGrobal.GetGlobal().m_currentCardTemp.Web.MaxCount)
                    Grid_AddData.Visibility = Visibility.Visible;
                else
                    Grid_AddData.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Opens the page typed in the adder, when there is one.
        /// </summary>
        private void BN_MailLink_Click(object sender, RoutedEventArgs e)
        {
            // Opens whatever is typed in the adder, before it has become a field.
            if (Adder.theText.Text != "")
                WEditUintData_MailLink.OpenLink(SHARE_GROUP.WEB, Adder.theText.Text);
        }
    }
}
