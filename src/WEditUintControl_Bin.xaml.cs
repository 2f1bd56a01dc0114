using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using WSBKernel;
using WSBSystem;

namespace WSAEdit
{
    /// <summary>
    /// A row bound to one part of an address field: street, city, state, zip or country, named by
    /// SetCurrentBin with the name AddrName gives. With no part it is the full-address row, which
    /// shows the address in its format. With no field it is a plain input.
    /// </summary>
    public partial class WEditUintControl_Bin : UserControl
    {
        private WSField m_wsf = null;
        private string m_strBin = "";
        // m_CurrentSharGroup 根據 Parent 來設定
        private SHARE_GROUP m_CurrentSharGroup = SHARE_GROUP.UNKNOW;

        public WEditUintControl_Bin()
        {
            InitializeComponent();
        }

        private void WEditUintControl_Bin_Loaded(object sender, RoutedEventArgs e)
        {
            if (null != xGrobal.GetGlobal())
            {
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += OnTextFontChange;
                this.SetFontSize(xGrobal.GetGlobal().g_GrobalFontSizeEdit);
            }
        }

        private void WEditUintControl_Bin_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (null != xGrobal.GetGlobal())
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= OnTextFontChange;
        }

        private void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            this.SetFontSize((int)e.wParam);
        }

        private void SetFontSize(int iFontSize)
        {
            this.theLabel.FontSize = iFontSize;
            this.theText.FontSize = iFontSize;
            this.theCombo.FontSize = iFontSize;
        }

        public void SetCurrentGroup(SHARE_GROUP SharGroup)
        {
            m_CurrentSharGroup = SharGroup;
        }

        public void SetCurrentBin(string strBin)
        {
            m_strBin = strBin;
        }

        /// <summary>
        /// Shows the part of the field's address; the country row selects the field's country.
        /// </summary>
        public void SetCurrentField(ref WSField wsf)
        {
            m_wsf = wsf;
            if (m_wsf != null)
            {
                WSBinField wAddr = m_wsf.GetBinInfo();
                if (IsBin(AddrID.eAddrCountry))
                {
                    for (int i = 0; i < wAddr.CountryCodeCount; i++)
                    {
                        if (wAddr.GetCountryKeyCell(i).Key == wAddr.CountryKey)
                            this.theCombo.SelectedIndex = this.theCombo.Items.IndexOf(wAddr.GetCountryKeyCell(i).Country);
                    }
                }
                else if (string.IsNullOrEmpty(m_strBin))
                    this.theLabel.Content = WSSystem.GetSystem().GetDisplayCard().CateName(m_wsf.GetCateID()).ToString();
                this.theText.Text = GetBinValue(wAddr);
            }
        }

        private bool IsBin(AddrID addrID)
        {
            return m_strBin == WSSystem.GetSystem().GetDisplayCard().AddrName(addrID).ToString();
        }

        private string GetBinValue(WSBinField wAddr)
        {
            if (IsBin(AddrID.eAddrStreet)) return wAddr.Street;
            if (IsBin(AddrID.eAddrCity)) return wAddr.city;
            if (IsBin(AddrID.eAddrState)) return wAddr.state;
            if (IsBin(AddrID.eAddrZip)) return wAddr.zip;
            if (IsBin(AddrID.eAddrCountry)) return wAddr.GetCountryName();
            return wAddr.GetAddrStrByFmt(wAddr.Fmt);
        }

        /// <summary>
        /// Typing writes the part back into the field's bin info; the full address is only shown.
        /// </summary>
        private void On_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (m_wsf != null)
            {
                WSBinField wAddr = m_wsf.GetBinInfo();
                if (IsBin(AddrID.eAddrStreet)) wAddr.Street = this.theText.Text;
                else if (IsBin(AddrID.eAddrCity)) wAddr.city = this.theText.Text;
                else if (IsBin(AddrID.eAddrState)) wAddr.state = this.theText.Text;
                else if (IsBin(AddrID.eAddrZip)) wAddr.zip = this.theText.Text;
            }
        }

        /// <summary>
        /// Choosing a country sets the field's country key; the combo lists the countries in the
        /// order of GetCountryKeyCell.
        /// </summary>
        private void theCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_wsf != null && IsBin(AddrID.eAddrCountry) && this.theCombo.SelectedIndex != -1)
            {
                WSBinField wAddr = m_wsf.GetBinInfo();
                wAddr.SetCountryKey(wAddr.GetCountryKeyCell(this.theCombo.SelectedIndex).Key);
                this.theText.Text = wAddr.GetCountryName();
            }
        }

        private void theText_KeyUp(object sender, KeyEventArgs e)
        {
            xGrobal.GetGlobal().EnableModify(true);
        }

        private void theCombo_DropDownClosed(object sender, EventArgs e)
        {
            xGrobal.GetGlobal().EnableModify(true);
        }
    }
}
