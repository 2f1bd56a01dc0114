/*
 * Shows and edits the IMS group of the current temporary card as a stack of WEditUintData rows
 * above an Adder row, which holds a category combo and a text box. Loaded fills the combo with the
 * display names of the IMS share group's categories and hooks the shared font-change event.
 * InitialElement clears the stack and builds one row per entry in m_currentCardTemp.Ims through
 * AddUintData. A new entry is committed from the Adder text on Tab or when the box loses focus:
 * FieldAdd appends it to the card's Ims list and then adds its row, so list position i and stack
 * child i hold the same field. Deleting a row removes that index from both, and
 * Check_StackAdderShow hides the Adder once the row count reaches Ims.MaxCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;

using System.Windows.Controls;
using System.Windows.Input;

using WSBKernel;
using WSBSystem;
using System.Windows.Media.Animation;

namespace WSAEdit
{
    /// <summary>
    /// Interaction logic for WEdit_IMS.xaml
    /// </summary>
    public partial class WEdit_IMS : UserControl
    {

        #region  *** Text Font Change ***
        private void OnTextFontChange(Object sender, EditViewInnerPassingEventArgs e)
        {
            // wParam carries the new text size; the group title is set two units larger, so 12
            // gives 14.
            int iSize = (int)e.wParam;

            GroupTitle.FontSize = iSize + 2;

            // lParam carries the category column width. It is stored in the shared global first,
            // so rows that InitialElement builds later use the same width, and then it is applied
            // to the Adder's column 1.
            xGrobal.GetGlobal().gl_cate = (GridLength)e.lParam;
            
            Adder.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
        }
        #endregion

        /// <summary>
        /// Holds only the row made by the latest AddUintData call; each call replaces it, so it
        /// does not track the other rows.
        /// </summary>
        WEditUintData m_WEditUintData = null;

        public WEdit_IMS()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Handlers are attached on every Loaded and detached on Unloaded, so a reloaded control
        /// subscribes OnTextFontChange once and lists each category once.
        /// </summary>
        private void WEdit_IMS_Loaded(object sender, RoutedEventArgs e)
        {
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);

            if (WSBSystem.WSSystem.GetSystem() != null)
            {
                if (WSBSystem.WSSystem.GetSystem().GetDisplayCard() != null)
                {
                    // The title and the combo items are filled only when both the system and its
                    // display card exist; otherwise they keep their previous content.
                    GroupTitle.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().GroupName(WSBKernel.SHARE_GROUP.ImsGroup).ToString();

                    // Combo items are category display names, in the order GetCateIDbyShareGroup
                    // returns the IDs; ConvertStringToFieldCatID maps a chosen name back to its ID
                    // with the same lookup.
                    List<WCFieldCateID> listCate = WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP.ImsGroup);

                    Adder.theCombo.Items.Clear();
                    for (int i = 0; i < listCate.Count; i++)
                        Adder.theCombo.Items.Add(WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(listCate[i]).ToString());
                }
            }

        }

        private void WEdit_IMS_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
        }

        private SHARE_GROUP GetCurrentShareGroup()
        {
            return SHARE_GROUP.ImsGroup;
        }

        /// <summary>
        /// Clears and rebuilds the rows from the card. In edit mode the key and focus handlers are
        /// removed and added again on each call, so each runs once.
        /// </summary>
        public void InitialElement()
        {
            // The stack is cleared first so that a repeated call rebuilds the rows rather than
            // appending to the old ones.
            this.StackPanelData.Children.Clear();

            // Column 0 of the Adder is collapsed to zero width, and column 1 takes the shared
            // category width.
            Adder.Grid_DataFrame.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
            Adder.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;

            Adder.theCombo.SelectedIndex = 0;

            // Both are shown here; InitialUIData_IMS hides them again in view mode when the card
            // has no IMS entries.
            GroupTitle.Visibility = System.Windows.Visibility.Visible;
            BorderIms.Visibility = System.Windows.Visibility.Visible;
            if (xGrobal.GetGlobal().IsEditMode)
            {
                Adder.Visibility = System.Windows.Visibility.Visible;

                Adder.theText.PreviewKeyDown -= new KeyEventHandler(theText_PreviewKeyDown);
                Adder.theText.PreviewKeyDown += new KeyEventHandler(theText_PreviewKeyDown);
                Adder.theText.LostFocus -= new RoutedEventHandler(theText_LostFocus_IMSAdd);
                Adder.theText.LostFocus += new RoutedEventHandler(theText_LostFocus_IMSAdd);
            }
            else
                Adder.Visibility = System.Windows.Visibility.Hidden;


            InitialUIData_IMS();
        }

        private void InitialUIData_IMS()
        {
            if (xGrobal.GetGlobal().m_currentCardTemp.Ims.Count != 0)
            {
                for (int i = 0; i < xGrobal.GetGlobal().m_currentCardTemp.Ims.Count; i++)
                {
                    WSField wsField = xGrobal.GetGlobal().m_currentCardTemp.Ims[i];
                    // Rows are added in list order, so stack child i is built from Ims[i].
                    AddUintData(ref wsField);
                }
            }
            else
            {
                // An empty group stays visible in edit mode so the Adder can take the first entry,
                // and is hidden only in view mode.
                if ((!xGrobal.GetGlobal().IsEditMode))
                {
                    GroupTitle.Visibility = System.Windows.Visibility.Hidden;
                    BorderIms.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        public void AddUintData(ref WSBKernel.WSField wsField)
        {
            m_WEditUintData = new WEditUintData();
            // Each row's Delete event is routed to UserControl_IMS_Delete, which finds the row by
            // its position in the stack.
            m_WEditUintData.Delete += new RoutedEventHandler(UserControl_IMS_Delete);
            m_WEditUintData.SetCurrentShareGroup(GetCurrentShareGroup());
            m_WEditUintData.SetField(ref wsField);
            
            this.StackPanelData.Children.Add(m_WEditUintData);

            // The Adder's visibility is checked again after every added row.
            Check_StackAdderShow();

            // Clearing the text also means that a later LostFocus or Tab sees an empty box and
            // does not add the same entry again.
            Adder.theText.Text = "";
        }

        private void FieldAdd()
        {
            // The category comes from the displayed name of the combo selection and is mapped back
            // to an ID by name.
            string strCurrentFieldID = Adder.theCombo.SelectionBoxItem.ToString();

            string content = Adder.theText.Text;

            WCFieldCateID cate = ConvertStringToFieldCatID(strCurrentFieldID);

            WCFieldID fieldID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(cate);

            WSField wsField = new WSField(fieldID, content);

            // The field goes into the card's list before its row is added, which keeps list and
            // stack indexes in step.
            xGrobal.GetGlobal().m_currentCardTemp.Ims.Add(wsField);

            AddUintData(ref wsField);
        }

        #region *** LostFocus or Click IMSAdd ***

        private void theText_LostFocus_IMSAdd(object sender, RoutedEventArgs e)
        {
            // No entry is committed while the pointer is over any row's delete button or over the
            // combo, so a click on those does not first add the typed text.
            bool bIsMouseMove = false;
            
            foreach(WEditUintData uc in StackPanelData.Children)
            {
                if (uc.BN_DeleteElement.IsMouseOver)
                    bIsMouseMove = true;
            }

            if (Adder.theText.Text != "" && !Adder.theCombo.IsMouseOver && !bIsMouseMove)
            {
                FieldAdd();
            }
        }

        private void theText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                if (Adder.theText.Text != "")
                {
                    // Marking the key handled stops Tab from moving focus, and the caret stays in
                    // the box for the next entry; with empty text Tab keeps its normal navigation.
                    e.Handled = true;
                    Adder.theText.Focus();

                    FieldAdd();
                }
            }
        }
        #endregion

        private WCFieldCateID ConvertStringToFieldCatID(string strCurrentFieldID)
        {
            List<WCFieldCateID> listCate = WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP.ImsGroup);

            // Falls back to IMS_Alt_Email when no category name matches, for example when the text
            // is empty or unknown.
            WCFieldCateID cate = WCFieldCateID.IMS_Alt_Email;
            for (int i = 0; i < listCate.Count; i++)
            {
                // The first category whose display name equals the text wins, so two categories
                // sharing a name always map to the earlier one.
                if (strCurrentFieldID == WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(listCate[i]).ToString())
                {
                    cate = listCate[i];
                    break;
                }
            }
            return cate;
        }

        private void UserControl_IMS_Delete(object sender, RoutedEventArgs e)
        {
            // The sender's position among the stack children is also its index in the Ims list,
            // because both are built and changed in step.
            int nIndex = 0;
            foreach (WEditUintData uc in StackPanelData.Children)
            {
                if (uc == sender)
                {
                    xGrobal.GetGlobal().m_currentCardTemp.Ims.RemoveAt(nIndex);
                    this.StackPanelData.Children.RemoveAt(nIndex);
                    xGrobal.GetGlobal().EnableModify(true);

                    // A deletion leaves room for another entry, so the Adder is shown again
                    // without checking MaxCount.
                    Grid_AddData.Visibility = System.Windows.Visibility.Visible;
                    break;
                }
                nIndex++;
            }
        }

        private void Check_StackAdderShow()
        {
            if (xGrobal.GetGlobal() != null)
            {
                if (xGrobal.GetGlobal().m_currentCardTemp != null)
                {
                    // With MaxCount 3, two rows leave the Adder visible and three hide it; if the
                    // global or the card is null, visibility is left unchanged.
                    if (this.StackPanelData.Children.Count < xGrobal.GetGlobal().m_currentCardTemp.Ims.MaxCount)
                    {
                        Grid_AddData.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        Grid_AddData.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
            }

        }
    }
}
