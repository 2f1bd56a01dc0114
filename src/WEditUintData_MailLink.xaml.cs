/*
 * Shows one mail or web-address field of xGrobal's current card as an editable row, with a
 * category combo, a bubbling MailDelete event and a link button that opens the value.
 * SetCurrentShareGroup fills the combo from the group's categories and SetField hands over the
 * field; the selection handler and the link button read both. In edit mode, hovering swaps
 * DataElement's two category columns for groups other than MAIL_LINK and opens Grid_Full's columns
 * 1 and 2 to 25 and 20 pixels. Leaving closes them again. The global font event resizes whichever
 * category column is open.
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
    /// WEditUintData_MailLink.xaml 的交互逻辑
    /// </summary>
    public partial class WEditUintData_MailLink : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Resizes whichever category column is open to the new gl_cate. Column 0 wins if both are
        /// nonzero, and nothing changes if both are zero.
        /// </summary>
        private void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            if (DataElement.Grid_DataFrame.ColumnDefinitions[0].Width.Value != 0)
                DataElement.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            else if(DataElement.Grid_DataFrame.ColumnDefinitions[1].Width.Value != 0)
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
        /// DataElement gets the same WSField object, so the field ID change made through m_wsField
        /// and the text the link button opens belong to one field.
        /// </summary>
        public void SetField(ref WSField Field)
        {
            m_wsField = Field;
            DataElement.SetCurrentField(ref m_wsField);
        }
        
        public void SetCurrentShareGroup(WSBKernel.SHARE_GROUP SharGroup)
        {
            m_CurrentSharGroup = SharGroup;
            
            // OTHER has no branch here, so it shows the message box like any unlisted group; on a
            // first call that leaves the list null.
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
            else
                System.Windows.MessageBox.Show("not exist in Uintdata!");

            if(m_List_WCFieldCateID != null)
            {
                // Items are appended in list order, so combo item i names m_List_WCFieldCateID[i],
                // the mapping theCombo_SelectionChanged uses.
                for (int i = 0; i < m_List_WCFieldCateID.Count; i++)
                    DataElement.theCombo.Items.Add(WSSystem.GetSystem().GetDisplayCard().CateName(m_List_WCFieldCateID[i]).ToString());
            }
        }
        
        private string m_strID = "";
        private WSField m_wsField = null;
        /// <summary>
        /// Stays NON until SetCurrentShareGroup. It decides whether hovering swaps the category
        /// columns and whether OpenLink starts a web address or a mailto.
        /// </summary>
        private WSBKernel.SHARE_GROUP m_CurrentSharGroup = WSBKernel.SHARE_GROUP.NON;
        private List<WSBKernel.WCFieldCateID> m_List_WCFieldCateID = null;

        public WEditUintData_MailLink()
        {
            InitializeComponent();
            // Each row subscribes to the global font event when it is constructed and unsubscribes
            // when it is unloaded.
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);
            InitialElement();
        }

        private void WEditUintData_MailLink_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded again after an unload, the control listens again, once: the constructor's
            // subscription is never doubled.
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);
        }

        private void WEditUintData_MailLink_Unloaded(object sender, RoutedEventArgs e)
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

            // Starting layout: category column 0 at gl_cate and column 1 closed, the same widths
            // On_DataMouseLeave restores.
            DataElement.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            DataElement.Grid_DataFrame.ColumnDefinitions[1].Width = ZeroWidth;
            DataElement.theCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(theCombo_SelectionChanged);
            // Hover handlers are added only in edit mode. In view mode Grid_Full's columns keep
            // their XAML widths, and the value text is read-only and bold.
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
        /// The event bubbles under the name MailDelete. Handlers added through the MailDelete
        /// accessor sit on this row, so they see the row as sender.
        /// </summary>
        public static readonly RoutedEvent DeleteEvent =
        EventManager.RegisterRoutedEvent("MailDelete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WEditPanel));

        public event RoutedEventHandler MailDelete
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
            // DelWidth opens column 1 and LineWidth column 2 of Grid_Full while the pointer is
            // over the row.
            GridLength DelWidth = new GridLength(25, GridUnitType.Pixel);
            GridLength LineWidth = new GridLength(20, GridUnitType.Pixel);
            // MAIL_LINK rows keep category column 0 on hover; other groups swap to column 1.
            if (m_CurrentSharGroup != WSBKernel.SHARE_GROUP.MAIL_LINK)
            {
                DataElement.Grid_DataFrame.ColumnDefinitions[0].Width = ZeroWidth;
                DataElement.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
            }

            Grid_Full.ColumnDefinitions[1].Width = DelWidth;
            Grid_Full.ColumnDefinitions[2].Width = LineWidth;
        }

        private void On_DataMouseLeave(object obj, MouseEventArgs e)
        {
            GridLength ZeroWidth = new GridLength(0, GridUnitType.Pixel);
            DataElement.Grid_DataFrame.ColumnDefinitions[1].Width = ZeroWidth;
            DataElement.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;

            // Closing both Grid_Full columns hides the delete space again after hovering; the
            // category columns return to the starting layout.
            Grid_Full.ColumnDefinitions[1].Width = ZeroWidth;
            Grid_Full.ColumnDefinitions[2].Width = ZeroWidth;
        }

        private void theCombo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The selected item is found by scanning the list. A SelectedIndex of -1 matches no
            // entry and changes nothing.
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

        private void BN_MailLink_Click(object sender, RoutedEventArgs e)
        {
            // Nothing opens without a field or when its text is empty. The field's text is passed
            // to OpenLink as it is.
            if (m_wsField != null && m_wsField.ToString() != "")
                OpenLink(m_CurrentSharGroup, m_wsField.ToString());
        }

        /// <summary>
        /// Web rows (MAIL_LINK) open the page; mail rows open a new mail to the address.
        /// </summary>
        public static void OpenLink(WSBKernel.SHARE_GROUP SharGroup, string strAddress)
        {
            if (SharGroup == WSBKernel.SHARE_GROUP.MAIL_LINK)
                System.Diagnostics.Process.Start(strAddress.Contains("://") ? strAddress : "http://" + strAddress);
            else
                System.Diagnostics.Process.Start("mailto:" + strAddress);
        }
        
    }
}
