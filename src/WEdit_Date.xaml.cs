/*
 * Lists the date fields of xGrobal's current card as WEditUintData_Date rows under a group title,
 * with an adder row whose combo picks a day category and whose date picker takes the new date.
 * InitialElement rebuilds the rows from m_currentCardTemp.Date. Adding a date appends a field to
 * that list and a row to StackPanelData, and a row's Date_Delete removes both at the same index,
 * so list and panel stay in the same order. A date is added on Tab or when the picker loses focus,
 * and the adder hides once the rows reach Date.MaxCount.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Input;
using System.Windows.Controls;

using WSBSystem;
using WSBKernel;

namespace WSAEdit
{
    /// <summary>
    /// Interaction logic for WEdit_Date.xaml
    /// </summary>
    public partial class WEdit_Date : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Only column 1 of the adder, which InitialElement opens to gl_cate, follows the font
        /// change.
        /// </summary>
        private void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            Adder.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
        }

        /// <summary>
        /// Holds the last row made by AddUintData; all rows are reached through
        /// StackPanelData.Children.
        /// </summary>
        WEditUintData_Date m_WEditUintData_Date = null;

        public WEdit_Date()
        {
            InitializeComponent();
        }

        private void WEdit_Date_Loaded(object sender, RoutedEventArgs e)
        {
            // The font-change handler is added on every Loaded and removed on Unloaded, so a
            // control loaded more than once receives the event once.
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);

            // Each lookup is null-checked, so with no system or display card the title and combo
            // stay unchanged.
            if (WSSystem.GetSystem() != null)
            {
                if (WSSystem.GetSystem().GetDisplayCard() != null)
                {
                    GroupTitle.Content = WSSystem.GetSystem().GetDisplayCard().GroupName(WSBKernel.SHARE_GROUP._0200DAY).ToString();
                    
                    List<WSBKernel.WCFieldCateID> lstCateIDs = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP._0200DAY);
                    // Cleared first, so a second Loaded does not repeat the names; items follow
                    // the order of lstCateIDs.
                    Adder.theCombo.Items.Clear();
                    for (int i = 0; i < lstCateIDs.Count; i++)
                        Adder.theCombo.Items.Add(WSSystem.GetSystem().GetDisplayCard().CateName(lstCateIDs[i]).ToString());
                }
            }
        }

        private void WEdit_Date_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
        }

        private WSBKernel.SHARE_GROUP GetCurrentShareGroup()
        {
            return WSBKernel.SHARE_GROUP._0200DAY;
        }
        
        public void InitialElement()
        {
            // Clearing first lets InitialElement run again without duplicate rows, since
            // InitialUIData_Date adds one row per stored date.
            StackPanelData.Children.Clear();
            
            GridLength ZeroWidth = new GridLength(0, GridUnitType.Pixel);

            Adder.Grid_DataFrame.ColumnDefinitions[0].Width = ZeroWidth;
            Adder.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
            
            // The first category is the default for the next added date.
            Adder.theCombo.SelectedIndex = 0;

            GroupTitle.Visibility = Visibility.Visible;
            BorderDate.Visibility = Visibility.Visible;
            if (xGrobal.GetGlobal().IsEditMode)
            {
                Adder.Visibility = Visibility.Visible;
                Adder.Grid_DataFrame.ColumnDefinitions[0].Width = ZeroWidth;
                Adder.Grid_DataFrame.ColumnDefinitions[2].Width = ZeroWidth;

                // Each handler is removed before it is added, so repeated InitialElement calls
                // keep one of each.
                Adder.theDate.PreviewKeyDown -= new KeyEventHandler(theText_PreviewKeyDown);
                Adder.theDate.PreviewKeyDown += new KeyEventHandler(theText_PreviewKeyDown);
                Adder.theDate.LostFocus -= new RoutedEventHandler(theText_LostFocus_DateAdd);
                Adder.theDate.LostFocus += new RoutedEventHandler(theText_LostFocus_DateAdd);
            }
            else
            {
                // In view mode the adder is hidden and its column 3 closed, so no date can be
                // added.
                Adder.Visibility = Visibility.Hidden;
                Adder.Grid_DataFrame.ColumnDefinitions[3].Width = ZeroWidth;
            }

            InitialUIData_Date();
        }

        private void InitialUIData_Date()
        {
            if (xGrobal.GetGlobal().m_currentCardTemp.Date.Count > 0)
            {
                for (int i = 0; i < xGrobal.GetGlobal().m_currentCardTemp.Date.Count; i++)
                {
                    WSField wsField = xGrobal.GetGlobal().m_currentCardTemp.Date[i];
                    AddUintData(ref wsField);
                }
            }
            else
            {
                // With no stored dates, view mode hides the title and border. Edit mode keeps them
                // so the adder stays reachable.
                if (!xGrobal.GetGlobal().IsEditMode)
                {
                    GroupTitle.Visibility = Visibility.Hidden;
                    BorderDate.Visibility = Visibility.Hidden;
                }
            }
        }

        public void AddUintData(ref WSField wsField)
        {
            // Each row reports Date_Delete to UserControl_Date_Delete, gets the day group and
            // shares the WSField passed in.
            m_WEditUintData_Date = new WEditUintData_Date();
            m_WEditUintData_Date.Date_Delete += new RoutedEventHandler(UserControl_Date_Delete);
            m_WEditUintData_Date.SetCurrentShareGroup(GetCurrentShareGroup());
            m_WEditUintData_Date.SetField(ref wsField);
            StackPanelData.Children.Add(m_WEditUintData_Date);
            Check_StackAdderShow();

            // Clearing the text means a later LostFocus, such as after Tab keeps focus in the
            // picker, finds empty text and adds nothing.
            Adder.theDate.Text = "";
        }

        private void FieldAdd()
        {
            // SelectionBoxItem holds the text shown in the closed combo. The date is the chosen
            // one: the picker's selection (a calendar click, or typed text that the picker read as
            // it lost focus), else the typed text that Tab adds before the picker reads it.
            string strCurrentFieldID = Adder.theCombo.SelectionBoxItem.ToString();
            System.DateTime Date;
            if (Adder.theDate.SelectedDate.HasValue)
                Date = Adder.theDate.SelectedDate.Value;
            else if (!System.DateTime.TryParse(Adder.theDate.Text, out Date))
                Date = Adder.theDate.DisplayDate;

            // The shown category name is mapped back to its ID. The new field starts with an empty
            // value, and the chosen date is then set on it.
            WCFieldCateID wCFieldCateID = ConvertStringToFieldCatID(strCurrentFieldID);
            WCFieldID wCFieldID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(wCFieldCateID);
            WSField wsField = new WSField(wCFieldID, "");
            wsField.SetValue(Date);

            // The field goes into the card's Date list before its row is added, which keeps list
            // index and panel index equal for UserControl_Date_Delete.
            xGrobal.GetGlobal().m_currentCardTemp.Date.Add(wsField);

            AddUintData(ref wsField);
        }

        void theText_LostFocus_DateAdd(object sender, RoutedEventArgs e)
        {
            // No date is added while the pointer is over a row's delete button or the combo, so
            // clicking one of them does not add the typed date. Each child is cast to
            // WEditUintData_Date, the only type AddUintData puts in the panel.
            bool bMouse = false;
            foreach (Object obj in StackPanelData.Children)
            {
                if (((WEditUintData_Date)obj).BN_DeleteElement.IsMouseOver)
                    bMouse = true;
            }

            if (Adder.theDate.Text != "" && Adder.theCombo.IsMouseOver == false && bMouse == false)
            {
                FieldAdd();
            }
        }

        void theText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                if (Adder.theDate.Text != "")
                {
                    // Marking Tab as handled keeps it from moving focus; the picker is focused and
                    // the typed date is added at once.
                    e.Handled = true;
                    Adder.theDate.Focus();
                    FieldAdd();
                }
            }
        }

        private WCFieldCateID ConvertStringToFieldCatID(string strCurrentFieldID)
        {
            List<WSBKernel.WCFieldCateID> lstCateIDs = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP._0200DAY);

            // Used when no category name matches the shown text; otherwise the first match wins.
            WCFieldCateID catId = WCFieldCateID.EDU_DEGREE_DAY;

            for (int i = 0; i < lstCateIDs.Count; i++)
            {
                if (strCurrentFieldID == WSSystem.GetSystem().GetDisplayCard().CateName(lstCateIDs[i]).ToString())
                {
                    catId = lstCateIDs[i];
                    break;
                }
            }

            return catId;
        }

        void UserControl_Date_Delete(object sender, RoutedEventArgs e)
        {
            // i counts children up to the sender and serves as the index in both the Date list and
            // the panel, which are appended in step.
            int i = 0;
            foreach (Object obj in StackPanelData.Children)
            {
                if (obj == sender)
                {                    
                    //计算
                    xGrobal.GetGlobal().m_currentCardTemp.Date.RemoveAt(i);
                    //UI
                    StackPanelData.Children.RemoveAt(i);
                    xGrobal.GetGlobal().EnableModify(true);

                    // After a removal the row count has dropped, so the adder is shown without
                    // asking Check_StackAdderShow.
                    Grid_AddData.Visibility = Visibility.Visible;

                    break;
                }

                i++;
            }
        }

        private void Check_StackAdderShow()
        {
            if (xGrobal.GetGlobal().m_currentCardTemp != null)
            {
                // Example: with Date.MaxCount 3, two rows leave the adder visible and a third
                // hides it. With no current card, the visibility is left as it is.
                if (StackPanelData.Children.Count < xGrobal.GetGlobal().m_currentCardTemp.Date.MaxCount)
                {
                    Grid_AddData.Visibility = Visibility.Visible;
                }
                else
                {
                    Grid_AddData.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
