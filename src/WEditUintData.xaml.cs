/*
 * Shows one field of xGrobal's current card as an editable row: DataElement holds the value and
 * its category, the combo lists the categories of the row's share group, and a delete button
 * raises a bubbling Delete event. SetCurrentShareGroup fills the combo and SetField hands over the
 * field; the selection handler reads both the category list and the field. In edit mode, hovering
 * the row swaps DataElement's two category columns and shows the delete button. The global font
 * event resizes whichever column is showing to gl_cate.
 */
using System.Reflection;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Input;
using System.Windows.Controls;

using WSBKernel;
using WSBSystem;

namespace WSAEdit
{
    /// <summary>
    /// Interaction logic for WEditUintData.xaml
    /// </summary>
    public partial class WEditUintData : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Only one of the two category columns is wide at a time, so the one with nonzero width
        /// takes the new gl_cate. Column 0 is checked first, and if both are zero nothing changes.
        /// </summary>
        private void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            if (DataElement.Grid_DataFrame.ColumnDefinitions[0].Width.Value != 0)
                DataElement.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            else if (DataElement.Grid_DataFrame.ColumnDefinitions[1].Width.Value != 0)
                DataElement.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
        }

        public string GetID()
        {
            return m_strID;
        }

        public void SetID(string strID)
        {
            m_strID = strID;
        }

        /// <summary>
        /// DataElement gets the same WSField object, so the field ID change made in
        /// theCombo_SelectionChanged is seen by DataElement too.
        /// </summary>
        public void SetField(ref WSField Field)
        {
            m_wsField = Field;
            DataElement.SetCurrentField(ref m_wsField);
        }
        
        public void SetCurrentShareGroup(WSBKernel.SHARE_GROUP SharGroup)
        {
            m_CurrentSharGroup = SharGroup;
            
            // MAIL_LINK looks up MAIL_ID categories and OTHER the NICK ones. An unlisted group
            // brings up a message box and leaves the category list null.
            if (m_CurrentSharGroup == WSBKernel.SHARE_GROUP._0020EMAIL_BODY)
                m_List_WCFieldCateID = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP._0020EMAIL_BODY);
            else if (m_CurrentSharGroup == WSBKernel.SHARE_GROUP._0400PHONE)
                m_List_WCFieldCateID = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP._0400PHONE);
            else if (m_CurrentSharGroup == WSBKernel.SHARE_GROUP._0100IM)
                m_List_WCFieldCateID = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP._0100IM);
            else if (m_CurrentSharGroup == WSBKernel.SHARE_GROUP._0080FAX)
                m_List_WCFieldCateID = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP._0080FAX);
            else if (m_CurrentSharGroup == WSBKernel.SHARE_GROUP.MAIL_LINK)
                m_List_WCFieldCateID = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP.MAIL_ID);
            else if (m_CurrentSharGroup == WSBKernel.SHARE_GROUP.OTHER)
                m_List_WCFieldCateID = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP.NICK);
            else
                System.Windows.MessageBox.Show("not exist in Uintdata!");

            if(m_List_WCFieldCateID != null)
            {
                // Items are appended in list order, so combo item i names m_List_WCFieldCateID[i];
                // theCombo_SelectionChanged relies on this.
                for (int i = 0; i < m_List_WCFieldCateID.Count; i++)
                    DataElement.theCombo.Items.Add(WSSystem.GetSystem().GetDisplayCard().CateName(m_List_WCFieldCateID[i]).ToString());
            }
        }

        private string m_strID = "";
        private WSField m_wsField = null;
        /// <summary>
        /// Stays NON until SetCurrentShareGroup; in this class only the MAIL_LINK value changes
        /// what hovering does.
        /// </summary>
        private WSBKernel.SHARE_GROUP m_CurrentSharGroup = WSBKernel.SHARE_GROUP.NON;
        /// <summary>
        /// Stays null until SetCurrentShareGroup finds a listed group; the selection handler
        /// indexes into it.
        /// </summary>
        private List<WSBKernel.WCFieldCateID> m_List_WCFieldCateID = null;

        public WEditUintData()
        {
            InitializeComponent();
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);
            InitialElement();
        }

        private void WEditUintData_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded again after an unload, the control listens again, once: the constructor's
            // subscription is never doubled.
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);
        }

        private void WEditUintData_Unloaded(object sender, RoutedEventArgs e)
        {
            // Taken out of the view, the control stops listening, so the shared events do not
            // keep it alive or keep calling it.
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
        }

        private void InitialElement()
        {
            GridLength ZeroWidth = new GridLength(0, GridUnitType.Pixel);
            // Not focusable, so clicking the delete button does not take keyboard focus.
            BN_DeleteElement.Focusable = false;

            // Starting layout: column 0 at gl_cate and column 1 closed, the same widths
            // On_DataMouseLeave restores.
            DataElement.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            DataElement.Grid_DataFrame.ColumnDefinitions[1].Width = ZeroWidth;
            DataElement.theCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(theCombo_SelectionChanged);
            BN_DeleteElement.Visibility = Visibility.Hidden;

            // Hover handlers are added only in edit mode. In view mode the columns never swap, the
            // delete button stays hidden, and the value text is read-only and bold.
            if (xGrobal.GetGlobal().IsEditMode)
            {
                Border_DeleteSpace.MouseEnter += new MouseEventHandler(On_DataMouseEnter);
                Border_DeleteSpace.MouseLeave += new MouseEventHandler(On_DataMouseLeave);
            }
            else
            {
                DataElement.theText.IsReadOnly = true;
                DataElement.theText.FontWeight = FontWeights.Bold;
            }
        }

        /// <summary>
        /// The event bubbles, so a container can listen for Delete from any row. Handlers added
        /// through the Delete accessor sit on this row and see it as sender.
        /// </summary>
        public static readonly RoutedEvent DeleteEvent =
        EventManager.RegisterRoutedEvent("Delete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WEditPanel));

        public event RoutedEventHandler Delete
        {
            add { this.AddHandler(DeleteEvent, value); }
            remove { this.RemoveHandler(DeleteEvent, value); }
        }

        private void BN_DataDelete(object sender, RoutedEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(DeleteEvent));
        }

        private void On_DataMouseEnter(object obj, MouseEventArgs e)
        {
            GridLength ZeroWidth = new GridLength(0, GridUnitType.Pixel);
            // MAIL_LINK rows keep column 0 and other groups swap to column 1; either way the
            // delete button shows.
            if (m_CurrentSharGroup != WSBKernel.SHARE_GROUP.MAIL_LINK)
            {
                DataElement.Grid_DataFrame.ColumnDefinitions[0].Width = ZeroWidth;
                DataElement.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
            }
            BN_DeleteElement.Visibility = Visibility.Visible;
        }

        private void On_DataMouseLeave(object obj, MouseEventArgs e)
        {
            GridLength ZeroWidth = new GridLength(0, GridUnitType.Pixel);
            // Restores the InitialElement layout unconditionally, so a MAIL_LINK row, which never
            // swapped, is rewritten to the same widths.
            DataElement.Grid_DataFrame.ColumnDefinitions[1].Width = ZeroWidth;
            DataElement.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            BN_DeleteElement.Visibility = Visibility.Hidden;
        }

        private void theCombo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The selected item is found by scanning the list. A SelectedIndex of -1 matches no
            // entry and changes nothing. Example: selecting combo item 2 uses
            // m_List_WCFieldCateID[2].
            for (int i = 0; i < m_List_WCFieldCateID.Count; i++)
            {
                if (DataElement.theCombo.SelectedIndex == i)
                {
                    WCFieldCateID newCateID = m_List_WCFieldCateID[i];
                    WCFieldCateID oldCateID = m_wsField.GetCateID();
                    // Choosing the category the field already has does nothing. Otherwise the
                    // field gets a fresh ID for the new category from the current card, and the
                    // label shows the chosen name.
                    if (newCateID != oldCateID)
                    {
                        WCFieldID wCFieldID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(newCateID);

                        m_wsField.ChangeFieldID(wCFieldID);
                        DataElement.theLabel.Content = DataElement.theCombo.SelectedValue;
                    }
                }
            }   
        }
    }
}
