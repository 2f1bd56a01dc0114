/*
 * Edits the phone numbers of the card being edited: one row per field of the global temporary
 * card's Phone list, plus an adder row for new numbers. Loaded fills the title and the adder's
 * category combo from the display card, and InitialElement clears the rows and rebuilds them from
 * the list. The adder turns its text into a new field on lost focus or Tab, appending it to the
 * list and to the panel together, so row i shows Phone[i]. Delete depends on this order. The adder
 * is hidden once the row count reaches the list's MaxCount.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using WSBKernel;
using WSBSystem;

namespace WSAEdit
{
    /// <summary>
    /// WEdit_Phone.xaml 的互動邏輯
    /// </summary>
    public partial class WEdit_Phone : UserControl
    {
        public WEdit_Phone()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Category names fill the emptied adder combo on each Loaded event, in the order the phone
        /// group lists its category IDs.
        /// </summary>
        private void WEdit_Phone_Load(object sender, RoutedEventArgs e)
        {
            if (null != xGrobal.GetGlobal())
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += OnTextFontChange;

            // Removing the handler before adding it keeps a single key handler when the control is
            // loaded more than once.
            Adder.theText.PreviewKeyDown -= new KeyEventHandler(theText_PreviewKeyDown);
            Adder.theText.PreviewKeyDown += new KeyEventHandler(theText_PreviewKeyDown);
            if (null != WSBSystem.WSSystem.GetSystem() && (null != WSBSystem.WSSystem.GetSystem().GetDisplayCard()))
            {
                GroupTitle.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().GroupName(WSBKernel.SHARE_GROUP.PHONE).ToString();

                System.Collections.Generic.List<WSBKernel.WCFieldCateID> listIDs = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP.PHONE);

                // The combo is emptied first so a repeated Loaded does not list each category
                // twice. Items follow the order of the phone group's category IDs.
                Adder.theCombo.Items.Clear();
                for (int i = 0; i < listIDs.Count; i++)
                    Adder.theCombo.Items.Add(WSSystem.GetSystem().GetDisplayCard().CateName(listIDs[i]).ToString());
            }

        }

        private void WEdit_Phone_Unload(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (null != xGrobal.GetGlobal())
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= OnTextFontChange;
        }

        /// <summary>
        /// Holds only the most recently created row; rows are found through the panel's children
        /// instead.
        /// </summary>
        private WEditUintData m_WEditUintData = null;
        private WSBKernel.SHARE_GROUP GetCurrentShareGroup()
        {
            return WSBKernel.SHARE_GROUP.PHONE;
        }

        private void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            // The width comes from the global category width, not from the event's size, so the
            // adder's category column matches the other rows.
            this.Adder.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
        }

        public void InitialElement()
        {
            // Clear all children first
            this.StackPanelData.Children.Clear();

            // Column 0 of the adder is hidden at zero width, and column 1 takes the shared
            // category width.
            this.Adder.Grid_DataFrame.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
            this.Adder.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
            // Removing before adding keeps one commit handler when InitialElement runs again.
            this.Adder.theText.LostFocus -= theText_LostFocus_PhoneAdd;
            this.Adder.theText.LostFocus += theText_LostFocus_PhoneAdd;
            // Starts on the first category, which is the phone group's first ID once Loaded has
            // filled the combo.
            this.Adder.theCombo.SelectedIndex = 0;

            this.GroupTitle.Visibility = Visibility.Visible;
            this.BorderPhone.Visibility = Visibility.Visible;
            // New numbers can be added only in edit mode.
            if (xGrobal.GetGlobal().IsEditMode)
            {
                this.Adder.Visibility = Visibility.Visible;
            }
            else
            {
                this.Adder.Visibility = Visibility.Collapsed;
            }

            this.InitialUIData_Phone();
        }

        private void InitialUIData_Phone()
        {
            if (xGrobal.GetGlobal().m_currentCardTemp.Phone.Count != 0)
            {
                for (int i = 0; i < xGrobal.GetGlobal().m_currentCardTemp.Phone.Count; i++)
                {
                    WSBKernel.WSField wsf = xGrobal.GetGlobal().m_currentCardTemp.Phone[i];
                    this.AddUintData(ref wsf);
                }
            }
            else
            {
                // An empty list hides the whole group when viewing. In edit mode the title and
                // border stay, so the adder can still be reached.
                if (!(xGrobal.GetGlobal().IsEditMode))
                {
                    this.GroupTitle.Visibility = Visibility.Collapsed;
                    this.BorderPhone.Visibility = Visibility.Collapsed;
                }
            }
        }

        public void AddUintData(ref WSBKernel.WSField wsField)
        {
            this.m_WEditUintData = new WEditUintData();
            // The row's Delete event is handled here, where both the row and its field are
            // removed.
            this.m_WEditUintData.Delete += UserControl_Phone_Delete;
            this.m_WEditUintData.SetCurrentShareGroup(GetCurrentShareGroup());
            this.m_WEditUintData.SetField(ref wsField);
            this.StackPanelData.Children.Add(this.m_WEditUintData);

            // The limit is rechecked after each row. The adder text is cleared so the committed
            // number is not added again on the next focus loss.
            Check_StackAdderShow();
            this.Adder.theText.Text = "";
        }

        private void FieldAdd()
        {
            // The category comes from the combo's displayed text and is mapped back to an ID by
            // name.
            string CombBoxSelectionItem = this.Adder.theCombo.SelectionBoxItem.ToString();
            string newString = this.Adder.theText.Text;

            WSBKernel.WCFieldCateID catID = ConvertStringToFieldCatID(CombBoxSelectionItem);
            // The card issues a new field ID within that category.
            WSBKernel.WCFieldID fidNew = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(catID);
            WSBKernel.WSField wsfAdd = new WSBKernel.WSField(fidNew, newString);

            xGrobal.GetGlobal().m_currentCardTemp.Phone.Add(wsfAdd);
            this.AddUintData(ref wsfAdd);
        }

        private void theText_LostFocus_PhoneAdd(object sender, RoutedEventArgs e)
        {
            bool isMouseOverDelete = false;

            // A lost focus caused by clicking a row's delete button or the category combo must not
            // commit the half-typed number. Every child is a WEditUintData, because only
            // AddUintData fills the panel.
            foreach (Object et in this.StackPanelData.Children)
            {
                if (((WEditUintData)et).BN_DeleteElement.IsMouseOver == true)
                    isMouseOverDelete = true;
            }

            if (this.Adder.theText.Text != "" && this.Adder.theCombo.IsMouseOver == false && isMouseOverDelete == false)
            {
                string CombBoxSelectionItem = this.Adder.theCombo.SelectionBoxItem.ToString();
                string newString = this.Adder.theText.Text;

                WSBKernel.WCFieldCateID catID = ConvertStringToFieldCatID(CombBoxSelectionItem);
                WSBKernel.WCFieldID fidNew = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(catID);
                WSBKernel.WSField wsfAdd = new WSBKernel.WSField(fidNew, newString);

                xGrobal.GetGlobal().m_currentCardTemp.Phone.Add(wsfAdd);
                this.AddUintData(ref wsfAdd);
            }
        }

        private void theText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                // Handled so Tab does not move focus by itself. With text, focus stays in the
                // adder for the next number and the field is added; with empty text, focus is
                // moved on by hand.
                e.Handled = true;
                if (this.Adder.theText.Text != "")
                {
                    this.Adder.theText.Focus();
                    FieldAdd();
                }
                else
                    this.Adder.theText.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Compares the name with each phone category's display name and returns the first match. A
        /// name that matches none, such as an empty one, gives Phone_Other.
        /// </summary>
        private WSBKernel.WCFieldCateID ConvertStringToFieldCatID(string strCurrentFieldCatID)
        {
            System.Collections.Generic.List<WSBKernel.WCFieldCateID> listIDs = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP.PHONE);
            WSBKernel.WCFieldCateID CatID = WSBKernel.WCFieldCateID.Phone_Other;

            for (int i = 0; i < listIDs.Count; i++)
            {
                if (strCurrentFieldCatID == WSSystem.GetSystem().GetDisplayCard().CateName(listIDs[i]).ToString())
                {
                    CatID = listIDs[i];
                    break;
                }
            }

            return CatID;
        }

        private void UserControl_Phone_Delete(object sender, RoutedEventArgs e)
        {
            // Counts the children up to the sender, and the same index is removed from the Phone
            // list. This holds because rows and fields are added in the same order.
            int i = 0;
            foreach (Object et in this.StackPanelData.Children)
            {
                if (et == sender)
                {
                    xGrobal.GetGlobal().m_currentCardTemp.Phone.RemoveAt(i);
                    this.StackPanelData.Children.RemoveAt(i);
                    xGrobal.GetGlobal().EnableModify(true);

                    // After a delete the count is below the limit again, so the adder is shown.
                    this.Grid_AddData.Visibility = Visibility.Visible;

                    break;
                }

                i++;
            }
        }

        /// <summary>
        /// With MaxCount 3, three rows collapse the adder, and deleting down to two shows it again.
        /// With no current card, the visibility is left as it is.
        /// </summary>
        private void Check_StackAdderShow()
        {
            if (null != xGrobal.GetGlobal().m_currentCardTemp)
            {
                if (this.StackPanelData.Children.Count < xGrobal.GetGlobal().m_currentCardTemp.Phone.MaxCount)
                {
                    this.Grid_AddData.Visibility = Visibility.Visible;
                }
                else
                {
                    this.Grid_AddData.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
