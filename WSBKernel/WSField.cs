using System;
using System.Globalization;

namespace WSBKernel
{
    /// <summary>
    /// One value of a card. Its ID carries its category; its bin info holds the place on the scan
    /// and, for addresses, the parts.
    /// </summary>
    public class WSField
    {
        public const int FIELDS_PER_CATE = 100;

        private WCFieldID m_FieldID;
        private string m_strValue = "";
        private WSBinField m_BinInfo = null;

        public WSField(WCFieldID fieldID)
        {
            m_FieldID = fieldID;
        }

        public WSField(WCFieldID fieldID, string strValue)
        {
            m_FieldID = fieldID;
            SetValue(strValue);
        }

        public WCFieldID FieldID
        {
            get { return m_FieldID; }
        }

        public WCFieldID GetID()
        {
            return m_FieldID;
        }

        public WCFieldCateID GetCateID()
        {
            return GetCateID(m_FieldID);
        }

        public static WCFieldCateID GetCateID(WCFieldID fieldID)
        {
            return (WCFieldCateID)((int)fieldID / FIELDS_PER_CATE);
        }

        public void ChangeFieldID(WCFieldID fieldID)
        {
            m_FieldID = fieldID;
        }

        public void SetValue(string strValue)
        {
            m_strValue = strValue ?? "";
        }

        /// <summary>
        /// Keeps the date as the short date text of the current culture, which a DatePicker reads
        /// back.
        /// </summary>
        public void SetValue(DateTime date)
        {
            m_strValue = date.ToString("d", CultureInfo.CurrentCulture);
        }

        public override string ToString()
        {
            return m_strValue;
        }

        public WSBinField GetBinInfo()
        {
            if (m_BinInfo == null)
                m_BinInfo = new WSBinField();
            return m_BinInfo;
        }

        public void SetBinData(WSBinField bin)
        {
            m_BinInfo = bin;
        }

        /// <summary>
        /// A maps search for the address in its format; a field with no address parts searches its
        /// value.
        /// </summary>
        public string ToGoogleAddressURL()
        {
            string strAddress = GetBinInfo().GetAddrStrByFmt(GetBinInfo().Fmt);
            if (string.IsNullOrEmpty(strAddress))
                strAddress = m_strValue;
            return "https://maps.google.com/maps?q=" + Uri.EscapeDataString(strAddress);
        }

        internal WSField Clone()
        {
            WSField aField = new WSField(m_FieldID, m_strValue);
            if (m_BinInfo != null)
                aField.m_BinInfo = m_BinInfo.Clone();
            return aField;
        }
    }
}
