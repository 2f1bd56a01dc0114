using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using WSAEdit;


namespace WSAEdit {
    /// <summary>
    /// WEdit_Address
    /// </summary>
    public partial class WEdit_Address : System.Windows.Controls.UserControl {

/// <summary>
/// Resizes both combos, then re-applies gl_cate to each category column that is open. A column
/// collapsed to 0 stays collapsed.
/// </summary>
private void OnTextFontChange(object sender,EditViewInnerPassingEventArgs e) 
{
int iNewSize= (int)e.wParam;
theCombo_Element.FontSize = iNewSize;
theCombo_FullAddress.FontSize = iNewSize;

if(Grid_AddData.ColumnDefinitions[0].Width.Value!=0)
 Grid_AddData.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
if(country.Grid_DataFrame.ColumnDefinitions[0].Width.Value!=0)
 country.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
if(street.Grid_DataFrame.ColumnDefinitions[0].Width.Value!=0)
 street.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
if(city.Grid_DataFrame.ColumnDefinitions[0].Width.Value!=0)
 city.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
if(state.Grid_DataFrame.ColumnDefinitions[0].Width.Value!=0)
 state.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
if(zip.Grid_DataFrame.ColumnDefinitions[0].Width.Value!=0)
 zip.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
}

        private WEditUintData_Complex m_WEditUintData_Complex = null;
        private int m_iSelectIndex_FullAddress = 0;
        private WSBKernel.WXAddressObject wxAddressObj = null;
        private List<WSBKernel.ADDR_FMT> m_list_AddrFMT = null;

        public WEdit_Address()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the country and element combos. Both are cleared first, so every load rebuilds
        /// them instead of appending.
        /// </summary>
        private void WEdit_Address_Loaded(object sender, RoutedEventArgs e)
        {

            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);

            if (WSBSystem.WSSystem.GetSystem() != null)
                if (WSBSystem.WSSystem.GetSystem().GetDisplayCard() != null)
                {
                    GroupTitle.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().GroupName(WSBKernel.SHARE_GROUP.GROUP_ADDRESS).ToString();
                
                    WSBKernel.WSBinField wAddr = new WSBKernel.WSBinField();
                    wAddr.RegCharSet = WSBSystem.WSSystem.GetSystem().GetProduct().GetDefaultKernelCharset();
                    int iCountryCount = wAddr.CountryCodeCount;
                    country.theCombo.Items.Clear();
                    for (int i = 0; i < iCountryCount; i++)
                    {
                        // A country combo index is later mapped back through
                        // wxAddressObj.GetCountryKeyCell, so both objects must list countries in
                        // the same order.
                        country.theCombo.Items.Add(wAddr.GetCountryKeyCell(i).Country);
                    }

                    List<WSBKernel.WCFieldCateID> List_Cate = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP.GROUP_ADDRESS);
                    theCombo_Element.Items.Clear();
                    for (int i = 0; i < List_Cate.Count; i++)
                        theCombo_Element.Items.Add(WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(List_Cate[i]).ToString());
                }
      
        }

        private void WEdit_Address_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
        }

        private WSBKernel.SHARE_GROUP GetCurrentShareGroup()
        {
            return WSBKernel.SHARE_GROUP.GROUP_ADDRESS;
        }

        #region Initial
        /// <summary>
        /// Rebuilds the panel for the current working card. It clears the rows, starts collapsed,
        /// resets widths and labels, hooks the handlers, then adds one row per address.
        /// </summary>
        public void InitialElement()
        {
            country.theCombo.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            StackPanelData.Children.Clear();
            StackPanel_Detail.Visibility = Visibility.Collapsed;
            BN_HasCollapsed.Visibility = Visibility.Visible;
            BN_HasExpanded.Visibility = Visibility.Collapsed;
            theCombo_Element.FontSize = xGrobal.GetGlobal().g_GrobalFontSizeEdit;
            theCombo_FullAddress.FontSize = xGrobal.GetGlobal().g_GrobalFontSizeEdit;
            
            System.Windows.GridLength closedExpanderWidth = new GridLength(0, GridUnitType.Pixel);
            Grid_AddData.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            street.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate; 
            street.Grid_DataFrame.ColumnDefinitions[1].Width = closedExpanderWidth;
            city.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            city.Grid_DataFrame.ColumnDefinitions[1].Width = closedExpanderWidth;
            state.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            state.Grid_DataFrame.ColumnDefinitions[1].Width = closedExpanderWidth;
            zip.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            zip.Grid_DataFrame.ColumnDefinitions[1].Width = closedExpanderWidth;
            country.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            country.Grid_DataFrame.ColumnDefinitions[2].Width = closedExpanderWidth;
            
            theCombo_Element.SelectedIndex = 0;
            street.theLabel.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().AddrName(WSBKernel.AddrID.ADDR_STRET);
            city.theLabel.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().AddrName(WSBKernel.AddrID.ADDR_CITY);
            state.theLabel.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().AddrName(WSBKernel.AddrID.ADDR_STATE);
            zip.theLabel.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().AddrName(WSBKernel.AddrID.ADDR_ZIP);
            country.theLabel.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().AddrName(WSBKernel.AddrID.ADDR_COUNTRY);
            // Removing before adding leaves exactly one handler per event, however often
            // InitialElement runs.
            street.theText.TextChanged -= new TextChangedEventHandler(theText_TextChanged_Street);
            street.theText.TextChanged += new TextChangedEventHandler(theText_TextChanged_Street);
            city.theText.TextChanged -= new TextChangedEventHandler(theText_TextChanged_city);
            city.theText.TextChanged += new TextChangedEventHandler(theText_TextChanged_city);
            state.theText.TextChanged -= new TextChangedEventHandler(theText_TextChanged_state);
            state.theText.TextChanged += new TextChangedEventHandler(theText_TextChanged_state);
            zip.theText.TextChanged -= new TextChangedEventHandler(theText_TextChanged_zip);
            zip.theText.TextChanged += new TextChangedEventHandler(theText_TextChanged_zip);
            country.theCombo.SelectionChanged -= new SelectionChangedEventHandler(country_theCombo_SelectionChanged);
            country.theCombo.SelectionChanged += new SelectionChangedEventHandler(country_theCombo_SelectionChanged);

            GroupTitle.Visibility = Visibility.Visible;
            BorderAddress.Visibility = Visibility.Visible;
            if (xGrobal.GetGlobal().IsEditMode == true)
            {
                // LostFocus commits are hooked only in edit mode, with the same remove-then-add
                // pattern.
                street.theText.LostFocus -= new System.Windows.RoutedEventHandler(theText_LostFocus_AddressAdd);
                street.theText.LostFocus += new System.Windows.RoutedEventHandler(theText_LostFocus_AddressAdd);
                city.theText.LostFocus -= new System.Windows.RoutedEventHandler(theText_LostFocus_AddressAdd);
                city.theText.LostFocus += new System.Windows.RoutedEventHandler(theText_LostFocus_AddressAdd);
                state.theText.LostFocus -= new System.Windows.RoutedEventHandler(theText_LostFocus_AddressAdd);
                state.theText.LostFocus += new System.Windows.RoutedEventHandler(theText_LostFocus_AddressAdd);
                zip.theText.LostFocus -= new System.Windows.RoutedEventHandler(theText_LostFocus_AddressAdd);
                zip.theText.LostFocus += new System.Windows.RoutedEventHandler(theText_LostFocus_AddressAdd);
                country.theText.LostFocus -= new System.Windows.RoutedEventHandler(theText_LostFocus_AddressAdd);
                country.theText.LostFocus += new System.Windows.RoutedEventHandler(theText_LostFocus_AddressAdd);
                StackPanelAdder.Visibility = Visibility.Visible;
            }
            else 
            {
                StackPanelAdder.Visibility = Visibility.Collapsed;
            }
            // A fresh address object for each build; it backs the preview strings and the country
            // key lookup.
            wxAddressObj = new WSBKernel.WXAddressObject();
            // One blank item per format, so format i always sits at item i.
            InitialFullAddressSpellMethod(wxAddressObj.GetAllAddrFmt().Count);
            InitialUIData_Address();
        }
        private void InitialFullAddressSpellMethod(int iSpellMethods)
        {
            // Filled once per build: the items of the previous card are dropped first.
            theCombo_FullAddress.Items.Clear();
            for (int i = 0; i < iSpellMethods; i++)
                theCombo_FullAddress.Items.Add(""); 
        }
        private void InitialUIData_Address()
        {
            // With no addresses, view mode hides the whole group. Edit mode keeps it so the adder
            // stays reachable.
            if (xGrobal.GetGlobal().m_currentCardTemp.Address.Count > 0)
            {
                for (int i = 0; i < xGrobal.GetGlobal().m_currentCardTemp.Address.Count; i++)
                {
                    WSBKernel.WSBinField wAddr = xGrobal.GetGlobal().m_currentCardTemp.Address[i].GetBinInfo();
                    // Null parts become empty strings before the row is built, so the rows never
                    // receive null text.
                    if (wAddr.city == null)
                        wAddr.city = "";
                    if (wAddr.state == null)
                        wAddr.state = "";
                    if (wAddr.Street == null)
                        wAddr.Street = "";
                    if (wAddr.zip == null)
                        wAddr.zip = "";

                    WSBKernel.WSField wsField = xGrobal.GetGlobal().m_currentCardTemp.Address[i];
                    AddUintData(ref wsField);
                }
            }
            else
            {
                if (xGrobal.GetGlobal().IsEditMode != true)
                {
                    GroupTitle.Visibility = System.Windows.Visibility.Collapsed;
                    BorderAddress.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        #endregion

        #region Action

        private void AddressAdder()
        {
            string strID = theCombo_Element.SelectionBoxItem.ToString();
            // The element's display name is turned back into a category. A name that no category
            // matches yields CATE_UNKNOWN.
            WSBKernel.WCFieldCateID wcCateID = ConvertStringToFieldCatID(strID);
            WSBKernel.WCFieldID wcID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(wcCateID);

            WSBKernel.WSField wsField = new WSBKernel.WSField(wcID, "");
            m_list_AddrFMT= wsField.GetBinInfo().GetAllAddrFmt();
            // Index 0 leaves the field's own format in place. A later index picks format i from
            // the field's list, which must follow the same order as the combo items.
            if (theCombo_FullAddress.SelectedIndex > 0)
                wsField.GetBinInfo().Fmt = m_list_AddrFMT[theCombo_FullAddress.SelectedIndex];
            wsField.GetBinInfo().Street = street.theText.Text;
            wsField.GetBinInfo().city = city.theText.Text;
            wsField.GetBinInfo().state = state.theText.Text;
            wsField.GetBinInfo().zip = zip.theText.Text;
          if (country.theCombo.SelectedIndex != -1)
                wsField.GetBinInfo().SetCountryKey(wxAddressObj.GetCountryKeyCell(country.theCombo.SelectedIndex).Key);
                  // The field joins the working card before its row is made; AddUintData then
                  // clears the inputs.
                  xGrobal.GetGlobal().m_currentCardTemp.Address.Add(wsField);
            AddUintData(ref wsField);
            country.theCombo.SelectedIndex = -1;
        }

        /// <summary>
        /// Adds one row for the field, then resets the adder inputs and the preview texts so the
        /// next address starts empty.
        /// </summary>
        public void AddUintData(ref WSBKernel.WSField wsField)
        {
           m_WEditUintData_Complex = new WEditUintData_Complex();
           // Each row gets its own delete handler, which finds the row by position.
           m_WEditUintData_Complex.Address_Delete += new System.Windows.RoutedEventHandler(UserControl_Address_Delete);
            m_WEditUintData_Complex.SetCurrentShareGroup(GetCurrentShareGroup());
            m_WEditUintData_Complex.SetField(ref wsField);
            StackPanelData.Children.Add(m_WEditUintData_Complex);

            Check_StackAdderShow();
            street.theText.Text = "";
            city.theText.Text = "";
            state.theText.Text = "";
            zip.theText.Text = "";
            country.theCombo.SelectedIndex = -1;
            // Previews are blanked, not removed, so the combo keeps one item per format.
            int counter = theCombo_FullAddress.Items.Count;
            for (int i = 0; i < counter; i++)
                theCombo_FullAddress.Items[i] = "";
           
        }

  
        #endregion

        #region EventHandle
        /// <summary>
        /// Leaving an adder box commits only when a preview text exists and the pointer is over no
        /// adder part and no row's delete button. Moving between adder boxes with the mouse
        /// therefore does not commit a half-typed address.
        /// </summary>
        private void theText_LostFocus_AddressAdd(object sender, System.Windows.RoutedEventArgs e)
        {
            bool BN_DeleteMouseOver = false;
            foreach (WEditUintData_Complex userData in StackPanelData.Children)
            {
                if (userData.BN_DeleteElement.IsMouseOver)
                    BN_DeleteMouseOver = true;
            }
            if (theCombo_FullAddress.Text != "" && !theCombo_FullAddress.IsMouseOver
                && BN_DeleteMouseOver == false
                && theCombo_Element.IsMouseOver == false
                && street.theText.IsMouseOver == false && city.theText.IsMouseOver == false && state.theText.IsMouseOver == false
                && zip.theText.IsMouseOver == false && country.theCombo.IsMouseOver == false
                && street.theLabel.IsMouseOver == false && city.theLabel.IsMouseOver == false && state.theLabel.IsMouseOver == false
                && zip.theLabel.IsMouseOver == false && country.theLabel.IsMouseOver == false)
            {
                AddressAdder();
            }
        }
        private void theText_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab with any part filled commits at once and stops the focus move. With every part
            // empty, Tab moves focus as usual.
            if (e.Key == System.Windows.Input.Key.Tab)
            {
                if (street.theText.Text != "" || city.theText.Text != "" || state.theText.Text != "" || zip.theText.Text != "" || country.theCombo.Text != "")
                {
                    e.Handled = true;
                    AddressAdder();
                }
            }
        }
        #endregion

        #region Convert
        /// <summary>
        /// Reverse of the display-name mapping; the first matching category wins.
        /// </summary>
        private WSBKernel.WCFieldCateID ConvertStringToFieldCatID(string strCurrentFieldID)
        {
            List<WSBKernel.WCFieldCateID> List_Cate = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP.GROUP_ADDRESS);
            WSBKernel.WCFieldCateID wCate = WSBKernel.WCFieldCateID.CATE_UNKNOWN;
            for (int i = 0; i < List_Cate.Count; i++)
            {
                if (strCurrentFieldID == WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(List_Cate[i]).ToString())
                {
                    wCate = List_Cate[i];
                    break;
                }
            }
            return wCate;
        }
        #endregion

        #region Delete
        /// <summary>
        /// Row i shows Address[i], so the same index is removed from both. This holds only while
        /// rows are added in address order, as InitialUIData_Address and AddressAdder do.
        /// </summary>
        void UserControl_Address_Delete(object sender, RoutedEventArgs e)
        {
            int i = 0;
            foreach (object item in StackPanelData.Children)
            {
                if (item == sender)
                {
                    xGrobal.GetGlobal().m_currentCardTemp.Address.RemoveAt(i);
                    StackPanelData.Children.RemoveAt(i);
                    xGrobal.GetGlobal().EnableModify(true);
                    Check_StackAdderShow();
                    break;
                }
                i++;
            }
        }
        #endregion

        private void Check_StackAdderShow()
        {
            // With no working card, the adder's visibility is left as it was.
            if (xGrobal.GetGlobal().m_currentCardTemp != null)
            {
                // The whole adder, its parts included, is shown only in edit mode and below the cap.
                if (StackPanelData.Children.Count < xGrobal.GetGlobal().m_currentCardTemp.Address.MaxCount && xGrobal.GetGlobal().IsEditMode)
                {
                    StackPanelAdder.Visibility = Visibility.Visible;
                }
                else
                {
                    StackPanelAdder.Visibility = Visibility.Collapsed;
                }
            }
        }

        #region ExpanderButton
        private void BN_ToCollapse_Click(object sender, RoutedEventArgs e)
        {
            if (StackPanel_Detail.Visibility == Visibility.Visible)
            {
                StackPanel_Detail.Visibility = Visibility.Collapsed;
                BN_HasCollapsed.Visibility = Visibility.Visible;
                BN_HasExpanded.Visibility = Visibility.Collapsed;
            }
        }
        private void BN_ToExpand_Click(object sender, RoutedEventArgs e)
        {
            if (StackPanel_Detail.Visibility == Visibility.Collapsed)
            {
                StackPanel_Detail.Visibility = Visibility.Visible;
                BN_HasCollapsed.Visibility = Visibility.Collapsed;
                BN_HasExpanded.Visibility = Visibility.Visible;
            }
        }
        #endregion
 
        #region FullAddressSelection

        private void theCombo_FullAddress_SelectionChange(object sender, SelectionChangedEventArgs e)
        {
            // Only a real choice is stored. EditFullAddress restores this index after replacing
            // every item.
            if (theCombo_FullAddress.SelectedIndex != -1)
                m_iSelectIndex_FullAddress = theCombo_FullAddress.SelectedIndex;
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

        private void country_theCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EditFullAddress();
        }

        /// <summary>
        /// Recomputes every preview from the adder inputs and reselects the remembered format. The
        /// combo must already hold one item per format from InitialFullAddressSpellMethod, because
        /// items are replaced by index.
        /// </summary>
        public void EditFullAddress()
        {
            List<WSBKernel.ADDR_FMT> list_AddrFMT= wxAddressObj.GetAllAddrFmt();
            wxAddressObj.Street = street.theText.Text;
            wxAddressObj.state = state.theText.Text;
            wxAddressObj.city = city.theText.Text;
            wxAddressObj.zip = zip.theText.Text;
            // With no country chosen, the key from an earlier selection stays on wxAddressObj.
            if (country.theCombo.SelectedIndex != -1)
                wxAddressObj.SetCountryKey(wxAddressObj.GetCountryKeyCell(country.theCombo.SelectedIndex).Key);
            for (int i = 0; i < wxAddressObj.GetAllAddrFmt().Count; i++)
            {
                theCombo_FullAddress.Items[i] = wxAddressObj.GetAddrStrByFmt(list_AddrFMT[i]);
            }

            if (m_iSelectIndex_FullAddress != -1)
                theCombo_FullAddress.SelectedIndex = m_iSelectIndex_FullAddress;
        }
        #endregion
        /// <summary>
        /// Builds a temporary field from the adder inputs and opens its address URL; nothing is
        /// added to the card. An empty preview text does nothing.
        /// </summary>
        private void Btn_Map_Click(object sender, RoutedEventArgs e)
        {
            string strAddress = theCombo_FullAddress.Text;
            if (string.IsNullOrEmpty(strAddress) != true)
            {
                WSBKernel.WSField wsField = new WSBKernel.WSField(WSBKernel.WCFieldID.FIELD_IM_AIM, strAddress);//No sense just a temp field.
                WSBKernel.WSBinField wAddr = new WSBKernel.WSBinField();
                if (WSBSystem.WSSystem.GetSystem() != null)
                    wAddr.RegCharSet = WSBSystem.WSSystem.GetSystem().GetProduct().GetDefaultKernelCharset();
                wAddr.Street = street.theText.Text;
                wAddr.city = city.theText.Text;
                wAddr.state = state.theText.Text;
                wAddr.zip = zip.theText.Text;
                if (theCombo_FullAddress.SelectedIndex > 0)
                    wAddr.Fmt = (m_list_AddrFMT ?? wxAddressObj.GetAllAddrFmt())[theCombo_FullAddress.SelectedIndex];
                if (country.theCombo.SelectedIndex != -1)
                    wAddr.SetCountryKey(wxAddressObj.GetCountryKeyCell(country.theCombo.SelectedIndex).Key);
                wsField.SetBinData(wAddr);
                // Process.Start on a URL hands it to the system's default handler.
                System.Diagnostics.Process.Start(wsField.ToGoogleAddressURL());
                wAddr = null;
                wsField = null;
            }
            
        }
    }
}
