/*
 * Edits the email entries of the card held in the global object's m_currentCardTemp, as one
 * WEditUintData_MailLink row per entry plus an adder for new ones. Loaded hooks the shared
 * font-change event and fills the category combo, and Unloaded unhooks it. InitialElement must run
 * once a card is current: it clears the rows, sizes the adder and builds rows from the card. New
 * text is committed on Tab or lost focus. It is appended to both the card's EMail list and
 * StackPanelData, so the two stay index-aligned, which the delete handler depends on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WSBKernel;
using WSBUtility;
using WSBSystem;

namespace WSAEdit
{
    /// <summary>
    /// WEdit_Email.xaml 的互動邏輯
    /// </summary>
    public partial class WEdit_Email : UserControl
    {
        public WEdit_Email()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the combo with display names in the order GetCateIDbyShareGroup returns them;
        /// ConvertStringToFieldCatID later maps a chosen name back to its category by the same
        /// lookup.
        /// </summary>
        private void WEdit_Email_Loaded(object sender, RoutedEventArgs e)
        {
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);

            if (WSBSystem.WSSystem.GetSystem() != null)
            {
                if (WSBSystem.WSSystem.GetSystem().GetDisplayCard() != null)
                {
                    GroupTitle.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().GroupName(SHARE_GROUP.GROUP_EMAIL).ToString();
                    List<WCFieldCateID> wcFieldCateIDs = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.GROUP_EMAIL);
                    // Cleared first so that loading the control again does not list each category
                    // twice.
                    Adder.theCombo.Items.Clear();
                    for (int i = 0; i < wcFieldCateIDs.Count; i++)
                        Adder.theCombo.Items.Add(WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(wcFieldCateIDs[i]).ToString());
                }
            }
        }

        private void WEdit_Email_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
        }

        void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            // Stored globally so that panels initialised later start with the same width; the
            // unboxing cast throws if lParam holds anything but a GridLength.
            xGrobal.GetGlobal().gl_cate = (GridLength)e.lParam;

            // Applies the width to the same column InitialElement sizes from gl_cate.
            Adder.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
        }
        //========================================================================================================
        //+ETC
        //========================================================================================================
        WEditUintData_MailLink m_WEditUintData_MailLink = null;

       
        /// <summary>
        /// The one group passed to every row and to OpenLink.
        /// </summary>
        SHARE_GROUP GetCurrentShareGroup()
        {
            return SHARE_GROUP.GROUP_EMAIL;
        }
        //========================================================================================================
        //+iInterface:VIEW INITIAL対外函數
        //========================================================================================================
        public void InitialElement()
        {
            // Drops the rows of whatever card was shown before, so rows are rebuilt only from the
            // current card.
            StackPanelData.Children.Clear();

            //UI
            Adder.Grid_DataFrame.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
            // Column 0 is shrunk to zero pixels and column 1 takes the shared width kept up to
            // date by OnTextFontChange.
            Adder.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
            Adder.theCombo.SelectedIndex = 0;

            GroupTitle.Visibility = Visibility.Visible;
            BorderEmail.Visibility = Visibility.Visible;
            if (xGrobal.GetGlobal().IsEditMode)
            {
                Adder.Visibility = Visibility.Visible;
                // Removing before adding leaves each handler attached once, however often
                // InitialElement runs; removal matches the new delegate because delegates compare
                // by target and method.
                Adder.theText.PreviewKeyDown -= new KeyEventHandler(theText_PreviewKeyDown);
                Adder.theText.PreviewKeyDown += new KeyEventHandler(theText_PreviewKeyDown);
                Adder.theText.LostFocus -= new RoutedEventHandler(theText_LostFocus_EmailAdd);
                Adder.theText.LostFocus += new RoutedEventHandler(theText_LostFocus_EmailAdd);
            }
            else
            {
                Adder.Visibility = Visibility.Collapsed;
            }


            InitialUIData_Email();
        }

        private void InitialUIData_Email()
        {
            // With no emails outside edit mode the whole group is hidden; in edit mode it stays
            // visible so an address can be added.
            if (xGrobal.GetGlobal().m_currentCardTemp.EMail.Count > 0)
            {
                for (int i = 0; i < xGrobal.GetGlobal().m_currentCardTemp.EMail.Count; i++)
                {
                    WSField currentEmail = xGrobal.GetGlobal().m_currentCardTemp.EMail[i];
                    AddUintData(ref currentEmail);
                }
            }
            else
            {
                if (!xGrobal.GetGlobal().IsEditMode)
                {
                    GroupTitle.Visibility = Visibility.Collapsed;
                    BorderEmail.Visibility = Visibility.Collapsed;
                }

            }
        }
        //========================================================================================================
        //+iInterface:Private interface
        //========================================================================================================
        public void AddUintData(ref WSField wsField)
        {
            // Each call builds a new row and overwrites this field, so it only ever refers to the
            // last row added.
            m_WEditUintData_MailLink = new WEditUintData_MailLink();

            m_WEditUintData_MailLink.MailDelete += new RoutedEventHandler(UserControl_Email_Delete);
            
            m_WEditUintData_MailLink.SetCurrentShareGroup(GetCurrentShareGroup());
            m_WEditUintData_MailLink.SetField(ref wsField);
            StackPanelData.Children.Add(m_WEditUintData_MailLink);
            // Hides the adder once the row count reaches MaxCount; with MaxCount 3, after the
            // third row 3 < 3 is false and it collapses.
            Check_StackAdderShow();
            // Clearing the text keeps a later LostFocus or Tab from committing the same address
            // again.
            Adder.theText.Text = "";
        }

        private void FieldAdd()
        {
            string theComboBox = Adder.theCombo.SelectionBoxItem.ToString();
            string theTextBox = Adder.theText.Text;

            // A name matching no category falls back to EMAIL_HOME.
            WCFieldCateID theWCFieldCateID = ConvertStringToFieldCatID(theComboBox);
            WCFieldID fieldID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(theWCFieldCateID);
            WSField wsField = new WSField(fieldID, theTextBox);

            // Appended to the card before the row is added to the panel, keeping both lists at the
            // same indexes.
            xGrobal.GetGlobal().m_currentCardTemp.EMail.Add(wsField);

            AddUintData(ref wsField);

        }
        #region +EVENT//+EVNET:UserControl_Email
        void theText_LostFocus_EmailAdd(object sender, RoutedEventArgs e)
        {
            
           
            // Losing focus also happens when the user clicks a row's delete button or the combo;
            // these checks stop pending text being committed in those cases.
            bool bIsDelete = false;
            foreach (var WEditData_MailLink in StackPanelData.Children)
            {
                // The cast relies on every child being a mail link row, as AddUintData is what
                // fills this panel.
                if (((WEditUintData_MailLink)WEditData_MailLink).BN_DeleteElement.IsMouseOver)
                    bIsDelete = true;
            }

            if (Adder.theText.Text != "" && Adder.theCombo.IsMouseOver == false && bIsDelete == false)
            {
                FieldAdd();
            }
        }

        void theText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab is marked handled to stop normal navigation: with text it commits the address
            // and leaves the cursor in the box for the next one, and with no text it moves focus
            // on.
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

        //========================================================================================================
        //+EVENT:WEdit_Email button
        //========================================================================================================
        WCFieldCateID ConvertStringToFieldCatID(string strCurrentFieldID_Email)
        {
            List<WCFieldCateID> wcFieldCateIDs = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.GROUP_EMAIL);
            WCFieldCateID currentWCFieldCateID = WCFieldCateID.EMAIL_HOME;
            for (int i = 0; i < wcFieldCateIDs.Count; i++)
            {
                // Compares against the same display names Loaded put in the combo; the first match
                // wins.
                if (strCurrentFieldID_Email == WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(wcFieldCateIDs[i]).ToString())
                {
                    currentWCFieldCateID = wcFieldCateIDs[i];
                    break;
                }
            }
            return currentWCFieldCateID;
        }

        void UserControl_Email_Delete(object sender, RoutedEventArgs e)
        {
            // The panel position doubles as the index into EMail, because rows and list entries
            // are added and removed together.
            int i = 0;
            foreach (var WEditData_MailLink in StackPanelData.Children)
            {
                if (WEditData_MailLink == sender)
                {
                    xGrobal.GetGlobal().m_currentCardTemp.EMail.RemoveAt(i);
                    StackPanelData.Children.RemoveAt(i);
                    // Marks the card as changed so the removal is kept.
                    xGrobal.GetGlobal().EnableModify(true);
                    // One row fewer is always below MaxCount, so the adder can be shown again.
                    Grid_AddData.Visibility = Visibility.Visible;
                    break;
                }
                i++;
            }
        }

        //+Checker:Title
        void Check_StackAdderShow()
        {
            // Without a current card the adder's visibility is left as it is.
            if (xGrobal.GetGlobal().m_currentCardTemp != null)
            {
                if (StackPanelData.Children.Count < xGrobal.GetGlobal().m_currentCardTemp.EMail.MaxCount)
                    Grid_AddData.Visibility = Visibility.Visible;
                else
                    Grid_AddData.Visibility = Visibility.Collapsed;
            }

        }
        private void BN_MailLink_Click(object sender, RoutedEventArgs e)
        {
            // Opens the address still typed in the adder, not a saved row; an empty box does
            // nothing.
            if (Adder.theText.Text != "")
                WEditUintData_MailLink.OpenLink(GetCurrentShareGroup(), Adder.theText.Text);
        }
        #endregion
    }
}
