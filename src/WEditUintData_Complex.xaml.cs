/*
 * A WPF control that shows and edits one address field of a card. It holds street, city, state,
 * zip and country parts, a category combo, and a full-address line built from those parts in each
 * address format. The constructor lays out the parts and wires handlers differently for edit mode
 * and read mode, as given by the shared xGrobal. Callers then call SetCurrentShareGroup before
 * SetField, because the category combo items are added by the former and selected by the latter.
 * After that, any change to a part's text or to the country selection runs EditFullAddress.
 * EditFullAddress rebuilds the full-address strings and keeps the chosen format. Changing the
 * category gives the field a new ID and marks the card modified; the delete button only raises a
 * bubbling routed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Diagnostics;

using WSBKernel;
using WSBSystem;

namespace WSAEdit
{
    /// <summary>
    /// WEditUintData_Complex.xaml 的互動邏輯
    /// </summary>
    public partial class WEditUintData_Complex : UserControl
    {
        /// <summary>
        /// Bubbling lets any ancestor panel handle the delete request; this control does not remove
        /// itself.
        /// </summary>
        public static readonly RoutedEvent Address_DeleteEvent =
            EventManager.RegisterRoutedEvent(
                "Address_Delete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WEditPanel));
       
      
        string m_strID ;
        WSField m_wsField = null;
        private SHARE_GROUP m_CurrentSharGroup = 0;
        /// <summary>
        /// Category IDs in the same order as the items in Combo_FieldCatID, so a combo index maps
        /// straight to an ID here.
        /// </summary>
        List<WCFieldCateID> m_List_WCFieldCateID = null;
        /// <summary>
        /// Address formats in the same order as the items in the full-address combo; filled by
        /// SetField.
        /// </summary>
        List<ADDR_FMT> m_list_AddrFMT = null;

        /// <summary>
        /// Index of the chosen full-address format, kept so the selection can be restored after
        /// EditFullAddress replaces the combo items.
        /// </summary>
        int m_iSelectFullAddressIndex = 0;
        public WEditUintData_Complex()
        {
            // InitialElement reads xGrobal.GetGlobal() and WSSystem.GetSystem() directly, so both
            // must be set up before this control is built.
            InitializeComponent();
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);
                
            InitialElement();
        }

        private void WEditUintData_Complex_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded again after an unload, the control listens again, once: the constructor's
            // subscription is never doubled.
            if (xGrobal.GetGlobal() != null)
            {
                // Removing a fresh delegate works because delegates with the same target and
                // method compare equal, so this drops the earlier subscription before adding one.
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);
            }
        }

        private void WEditUintData_Complex_Unloaded(object sender, RoutedEventArgs e)
        {
            // Taken out of the view, the control stops listening, so the shared events do not
            // keep it alive or keep calling it.
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
        }

        void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            //@FontSize
            int iNewSize = (int)e.wParam;
            Combo_FieldCatID.FontSize = iNewSize;
            // A label column of width 0 is being kept hidden (FullAddress hides its own while the
            // mouse is over the row), so it stays hidden. Every other label column is reset to the
            // current global label width.
            if (country.Grid_DataFrame.ColumnDefinitions[0].Width.Value != 0)
                country.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            if (street.Grid_DataFrame.ColumnDefinitions[0].Width.Value != 0)
                street.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            if (city.Grid_DataFrame.ColumnDefinitions[0].Width.Value != 0)
                city.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            if (state.Grid_DataFrame.ColumnDefinitions[0].Width.Value != 0)
                state.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            if (zip.Grid_DataFrame.ColumnDefinitions[0].Width.Value != 0)
                zip.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            if (FullAddress.Grid_DataFrame.ColumnDefinitions[0].Width.Value != 0)
                FullAddress.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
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
        /// Needs SetCurrentShareGroup to have run first: the category match below relies on the
        /// combo items and the share group it sets.
        /// </summary>
        public void SetField(ref WSField Field)
        {
            m_wsField = Field;


            //@Set Category
            if (m_CurrentSharGroup == SHARE_GROUP.ADDRESS)
            {
                List<WCFieldCateID> list = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.ADDRESS);
                // The list comes in the same order used to fill the combo, so the matching
                // position is also the combo index. With no match, the selection is left as it
                // was.
                for (int StringIndex = 0; StringIndex < list.Count; StringIndex++)
                {
                    if (list[StringIndex] == m_wsField.GetCateID())
                    {
                        Combo_FieldCatID.SelectedIndex = StringIndex;
                        break;
                    }
                }
            }
            

            //@Set Full Address
            InitialFullAddressSpellMethod(m_wsField.GetBinInfo().GetAllAddrFmt().Count);
            // Must be assigned before the selection below, because in edit mode setting
            // SelectedIndex runs FullAddress_theCombo_SelectionChanged, which indexes this list.
            m_list_AddrFMT = m_wsField.GetBinInfo().GetAllAddrFmt();
            for (int i = 0; i < m_list_AddrFMT.Count; i++)
            {
                if (m_list_AddrFMT[i] == m_wsField.GetBinInfo().Fmt)
                {
                    FullAddress.theCombo.SelectedIndex = i;
                    break;
                }
            }
            
            // The country choices come only from the field's own country codes, and they are
            // listed only in edit mode, where the country combo is the usable input.
            int iCountryCount = m_wsField.GetBinInfo().CountryCodeCount;
            if (xGrobal.GetGlobal().IsEditMode)
            {
                // @Set Country
                for (int CombIndex = 0; CombIndex < iCountryCount; CombIndex++)
                {
                    country.theCombo.Items.Add(m_wsField.GetBinInfo().GetCountryKeyCell(CombIndex).Country);
                }
            }

            //@ Pass Value>: Set Content
            FullAddress.SetCurrentField(ref m_wsField);
            street.SetCurrentField(ref m_wsField);
            city.SetCurrentField(ref m_wsField);
            state.SetCurrentField(ref m_wsField);
            zip.SetCurrentField(ref m_wsField);
            country.SetCurrentField(ref m_wsField);



        }
        /// <summary>
        /// Gives each part the group and its display name from the card. For the ADDRESS group, it
        /// also fills the category combo in list order. For any other group the list stays unset
        /// and no categories are added.
        /// </summary>
        public void SetCurrentShareGroup(SHARE_GROUP SharGroup)
        {
            m_CurrentSharGroup = SharGroup;
            street.SetCurrentGroup(m_CurrentSharGroup);//用戶群組
            street.SetCurrentBin(WSSystem.GetSystem().GetDisplayCard().AddrName(AddrID.eAddrStreet).ToString());
            
            
            city.SetCurrentGroup(m_CurrentSharGroup);//用戶群組
            city.SetCurrentBin(WSSystem.GetSystem().GetDisplayCard().AddrName(AddrID.eAddrCity).ToString());
            
             state.SetCurrentGroup(m_CurrentSharGroup);//用戶群組
            state.SetCurrentBin(WSSystem.GetSystem().GetDisplayCard().AddrName(AddrID.eAddrState).ToString());
            
        
             zip.SetCurrentGroup(m_CurrentSharGroup);//用戶群組
            zip.SetCurrentBin(WSSystem.GetSystem().GetDisplayCard().AddrName(AddrID.eAddrZip).ToString());
            
             country.SetCurrentGroup(m_CurrentSharGroup);//用戶群組
            country.SetCurrentBin(WSSystem.GetSystem().GetDisplayCard().AddrName(AddrID.eAddrCountry).ToString());
            


            if (m_CurrentSharGroup == SHARE_GROUP.ADDRESS)
                m_List_WCFieldCateID = WSCard.GetCateIDbyShareGroup(SHARE_GROUP.ADDRESS);
            //@ 特殊類別的設定，不屬於 List 的
            if (m_List_WCFieldCateID != null)
            {
                for (int iCateIndex = 0; iCateIndex < m_List_WCFieldCateID.Count; iCateIndex++)
                    Combo_FieldCatID.Items.Add(WSSystem.GetSystem().GetDisplayCard().CateName(m_List_WCFieldCateID[iCateIndex]).ToString()); //@ Legend Field
            }
        }
        private SHARE_GROUP GetCurrentShareGroup()
        {
            return m_CurrentSharGroup;
        }
        /// <summary>
        /// Puts each part's label column at the global width and zeroes the unused columns. The
        /// outer full-address columns 0 and 2 to 4 start hidden until the mouse enters. Then it
        /// attaches the text handlers and sets up edit or read mode.
        /// </summary>
        private void InitialElement()
        {
            //@FontSize
            country.theCombo.HorizontalContentAlignment = HorizontalAlignment.Left;
            FullAddress.theCombo.HorizontalContentAlignment = HorizontalAlignment.Left;
            Combo_FieldCatID.FontSize = xGrobal.GetGlobal().g_GrobalFontSizeEdit;

            GridLength gl_z = new GridLength(0, GridUnitType.Pixel);
            country.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            street.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            street.Grid_DataFrame.ColumnDefinitions[1].Width = gl_z;
            city.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            city.Grid_DataFrame.ColumnDefinitions[1].Width = gl_z;
            state.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            state.Grid_DataFrame.ColumnDefinitions[1].Width = gl_z;
            zip.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            zip.Grid_DataFrame.ColumnDefinitions[1].Width = gl_z;
            Grid_FullAddress.ColumnDefinitions[0].Width = gl_z;
            Grid_FullAddress.ColumnDefinitions[2].Width = gl_z;
            Grid_FullAddress.ColumnDefinitions[3].Width = gl_z;
            Grid_FullAddress.ColumnDefinitions[4].Width = gl_z;
            FullAddress.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;

            // These handlers are attached in both modes, so any text change in a part rebuilds the
            // full address.
            street.theText.TextChanged += new TextChangedEventHandler(theText_TextChanged_Street);
            city.theText.TextChanged += new TextChangedEventHandler(theText_TextChanged_city);
            state.theText.TextChanged += new TextChangedEventHandler(theText_TextChanged_state);
            zip.theText.TextChanged += new TextChangedEventHandler(theText_TextChanged_zip);
            street.theLabel.Content = WSSystem.GetSystem().GetDisplayCard().AddrName(AddrID.eAddrStreet);
            city.theLabel.Content =  WSSystem.GetSystem().GetDisplayCard().AddrName(AddrID.eAddrCity);
            state.theLabel.Content = WSSystem.GetSystem().GetDisplayCard().AddrName(AddrID.eAddrState);
            zip.theLabel.Content =  WSSystem.GetSystem().GetDisplayCard().AddrName(AddrID.eAddrZip);
            country.theLabel.Content = WSSystem.GetSystem().GetDisplayCard().AddrName(AddrID.eAddrCountry );

            
            // In edit mode the country and full address are picked from combos, so their text
            // boxes take no focus. Read mode does the reverse and makes every part bold and
            // read-only.
            if (xGrobal.GetGlobal().IsEditMode)
            {
                StackPanel_Detail.Visibility = System.Windows.Visibility.Collapsed; //@ 附營檢查資訊不用顯示
                // The expand button is the one shown while the details are folded.
                BN_HasExpanded.Visibility = System.Windows.Visibility.Collapsed;
                // Only edit mode reacts to country and format selection, so in read mode Fmt is
                // never changed from here.
                country.theCombo.SelectionChanged += new SelectionChangedEventHandler(country_theCombo_SelectionChanged);

                FullAddress.theCombo.SelectionChanged += new SelectionChangedEventHandler(FullAddress_theCombo_SelectionChanged);
                country.Grid_DataFrame.ColumnDefinitions[2].Width = gl_z;
                FullAddress.Grid_DataFrame.ColumnDefinitions[2].Width = gl_z;
                FullAddress.theText.Focusable = false;
                country.theText.Focusable = false;
            }
            else
            {
                StackPanel_Detail.Visibility = System.Windows.Visibility.Visible;
                BN_HasCollapsed.Visibility = System.Windows.Visibility.Collapsed;
                FullAddress.Grid_DataFrame.ColumnDefinitions[1].Width = gl_z;
                country.Grid_DataFrame.ColumnDefinitions[1].Width = gl_z;
                FullAddress.theCombo.Focusable = false;
                country.theCombo.Focusable = false;



                FullAddress.theText.FontWeight = FontWeights.Bold;
                street.theText.FontWeight = FontWeights.Bold;
                city.theText.FontWeight = FontWeights.Bold;
                state.theText.FontWeight = FontWeights.Bold;
                zip.theText.FontWeight = FontWeights.Bold;
                country.theText.FontWeight = FontWeights.Bold;

                FullAddress.theText.IsReadOnly = true;
                street.theText.IsReadOnly = true;
                city.theText.IsReadOnly = true;
                state.theText.IsReadOnly = true;
                zip.theText.IsReadOnly = true;
                country.theText.IsReadOnly = true;
            }
        }

        private void InitialFullAddressSpellMethod(int iSpellMethods)
        {
            for (int i = 0; i < iSpellMethods; i++)
                FullAddress.theCombo.Items.Add("");
        }
        private void FullAddress_theCombo_SelectionChanged(Object obj, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 while items are being replaced. Skipping that case keeps the
            // stored format and m_iSelectFullAddressIndex unchanged.
            if (FullAddress.theCombo.SelectedIndex != -1)
            {
                m_iSelectFullAddressIndex = FullAddress.theCombo.SelectedIndex;
                // Writes the chosen format back to the field's bin info, so the field keeps the
                // user's choice.
                m_wsField.GetBinInfo().Fmt = m_list_AddrFMT[m_iSelectFullAddressIndex];
            }
        }
        /// <summary>
        /// The CLR wrapper that lets XAML and code attach to the routed event with += and -=.
        /// </summary>
        public event RoutedEventHandler Address_Delete
        {
            add { AddHandler(Address_DeleteEvent, value); }
            remove { RemoveHandler(Address_DeleteEvent, value); }
        }
        private void BN_DataDelete(object sender, RoutedEventArgs e)
        {
                RaiseEvent(new RoutedEventArgs(Address_DeleteEvent));
        }

        private void theText_TextChanged_Street(object sender, TextChangedEventArgs e)
        {
            EditFullAddress();
        }
        private void theText_TextChanged_city(object sender, TextChangedEventArgs e)
        {
           EditFullAddress();
        }
        private void theText_TextChanged_state(object sender, TextChangedEventArgs e)
        {
            EditFullAddress();
        }
        private void theText_TextChanged_zip(object sender, TextChangedEventArgs e)
        {
            EditFullAddress();
        }
        private void country_theCombo_SelectionChanged(Object obj, SelectionChangedEventArgs e)
        {
            EditFullAddress();
        }
        /// <summary>
        /// In edit mode, each combo item i is replaced by the address text in format i; both lists
        /// come from GetAllAddrFmt, so their positions match. In read mode, only the text in the
        /// field's current format is shown.
        /// </summary>
        public void EditFullAddress()
        {
            //全地址的更新
            if (m_wsField != null)
            {
                List<ADDR_FMT> list = m_wsField.GetBinInfo().GetAllAddrFmt();
                if (xGrobal.GetGlobal().IsEditMode)
                {
                    //@ 重新設定Full address各合成格式的字串
                    for (int i = 0; i < m_wsField.GetBinInfo().GetAllAddrFmt().Count; i++)
                        FullAddress.theCombo.Items[i] = m_wsField.GetBinInfo().GetAddrStrByFmt(list[i]);
                }
                else
                    FullAddress.theText.Text = m_wsField.GetBinInfo().GetAddrStrByFmt(m_wsField.GetBinInfo().Fmt);
            }

            // Replacing the selected item drops the selection to -1, which the handler ignores.
            // This line then brings back the saved index. For example, with format 2 chosen,
            // typing in city rebuilds all items and reselects 2, and the handler stores Fmt =
            // list[2] again.
            if (m_iSelectFullAddressIndex != -1)
                FullAddress.theCombo.SelectedIndex = m_iSelectFullAddressIndex;
        }

        /// <summary>
        /// On hover, the label moves from inside FullAddress to the outer grid's column 0 at the
        /// same global width. Columns 2 to 4 open to 25, 25 and 20 pixels, which adds 70 pixels in
        /// all.
        /// </summary>
        private void On_DataMouseEnter(object obj, System.Windows.Input.MouseEventArgs e)
        {
            GridLength gl_z = new GridLength(0, GridUnitType.Pixel);
            GridLength gl_twentyfive = new GridLength(25, GridUnitType.Pixel);
            GridLength gl_twenty = new GridLength(20, GridUnitType.Pixel);
            Grid_FullAddress.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            Grid_FullAddress.ColumnDefinitions[2].Width = gl_twentyfive;
            Grid_FullAddress.ColumnDefinitions[3].Width = gl_twentyfive;
            Grid_FullAddress.ColumnDefinitions[4].Width = gl_twenty;
            FullAddress.Grid_DataFrame.ColumnDefinitions[0].Width = gl_z; 
            FullAddress.Grid_DataFrame.ColumnDefinitions[2].Width = gl_z;
        }
        /// <summary>
        /// Reverses the hover layout. Column 2 of the inner frame is zero both on enter and on
        /// leave.
        /// </summary>
        private void On_DataMouseLeave(object obj, System.Windows.Input.MouseEventArgs e)
        {
            GridLength gl_z = new GridLength(0, GridUnitType.Pixel);
            Grid_FullAddress.ColumnDefinitions[0].Width = gl_z;
            Grid_FullAddress.ColumnDefinitions[2].Width = gl_z;
            Grid_FullAddress.ColumnDefinitions[3].Width = gl_z;
            Grid_FullAddress.ColumnDefinitions[4].Width = gl_z;
           

            FullAddress.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate ;
            FullAddress.Grid_DataFrame.ColumnDefinitions[2].Width = gl_z;
        }

       
        private void FieldCatID_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
         
            // Walks the list to find the selected position. Index -1, meaning nothing selected,
            // matches no entry, so nothing happens.
            for (int iCombox = 0; iCombox < m_List_WCFieldCateID.Count; iCombox++)
            {
                if (Combo_FieldCatID.SelectedIndex == iCombox)
                {
                    WCFieldCateID newCateID = m_List_WCFieldCateID[iCombox];
                    WCFieldCateID OldCateID = m_wsField.GetCateID();
                    // When SetField selects the field's own category, the IDs are equal here, so
                    // that setup does not mark the card modified.
                    if (newCateID != OldCateID)
                    {
                        // The new field ID comes from the working copy of the card for the chosen
                        // category; the field's ID changes, and the card is flagged modified.
                        WCFieldID eNewID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(newCateID);
                        m_wsField.ChangeFieldID(eNewID);
                        xGrobal.GetGlobal().EnableModify(true);
                     
                        // The full-address label shows the selected category name.
                        FullAddress.theLabel.Content = Combo_FieldCatID.SelectedValue;
                    }
                }
            }
        }

       
        

        private void BN_ToCollapse_Click(object sender, RoutedEventArgs e)
        {
            // Each button acts only from the opposite state, so a repeated click does nothing; the
            // visible button swaps with each change.
            if (StackPanel_Detail.Visibility == System.Windows.Visibility.Visible)
            {
                StackPanel_Detail.Visibility = System.Windows.Visibility.Collapsed;
                BN_HasCollapsed.Visibility = System.Windows.Visibility.Visible;
                BN_HasExpanded.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        private void BN_ToExpand_Click(object sender, RoutedEventArgs e)
        {
            if (StackPanel_Detail.Visibility == System.Windows.Visibility.Collapsed)
            {
                StackPanel_Detail.Visibility = System.Windows.Visibility.Visible;
                BN_HasCollapsed.Visibility = System.Windows.Visibility.Collapsed;
                BN_HasExpanded.Visibility = System.Windows.Visibility.Visible;
            }
        }


       
        private void Btn_Map_Click(object sender, RoutedEventArgs e)
        {
            if (m_wsField != null)
            {
                // Process.Start hands the string built from the field to the shell, which opens it
                // with the default handler; without a field nothing is opened.
                Process.Start(m_wsField.ToGoogleAddressURL());
            }
        }

       

       
    }
}
