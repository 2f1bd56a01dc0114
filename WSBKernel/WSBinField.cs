/*
 * Keeps where a field was found on a card scan and, for addresses, the address parts.
 * WXAddressObject turns a country key into a name through a fixed table of twelve entries and
 * joins street, city, state, zip and country name in one of two orders. WSBinField adds the
 * rectangle, card side and recognition character set, and its Clone gives a copy with its own
 * rectangle, so changing one field's bin info leaves the other unchanged.
 */
using System.Collections.Generic;

namespace WSBKernel
{
    public class WSRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public WSRect(int iLeft, int iTop, int iRight, int iBottom)
        {
            left = iLeft;
            top = iTop;
            right = iRight;
            bottom = iBottom;
        }
    }

    public class WXCountryKeyCell
    {
        public string Key;
        public string Country;

        public WXCountryKeyCell(string strKey, string strCountry)
        {
            Key = strKey;
            Country = strCountry;
        }
    }

    /// <summary>
    /// The parts of an address, its country (by key) and the format it is spelled in.
    /// </summary>
    public class WXAddressObject
    {
        /// <summary>
        /// GetCountryName looks keys up by exact, case-sensitive match. CountryCodeCount and
        /// GetCountryKeyCell expose the entries by index, in this order.
        /// </summary>
        private static readonly WXCountryKeyCell[] s_Countries =
        {
            new WXCountryKeyCell("AU", "Australia"),
            new WXCountryKeyCell("CA", "Canada"),
            new WXCountryKeyCell("CN", "China"),
            new WXCountryKeyCell("FR", "France"),
            new WXCountryKeyCell("DE", "Germany"),
            new WXCountryKeyCell("HK", "Hong Kong"),
            new WXCountryKeyCell("JP", "Japan"),
            new WXCountryKeyCell("KR", "Korea"),
            new WXCountryKeyCell("SG", "Singapore"),
            new WXCountryKeyCell("TW", "Taiwan"),
            new WXCountryKeyCell("GB", "United Kingdom"),
            new WXCountryKeyCell("US", "United States")
        };

        public string Street;
        public string city;
        public string state;
        public string zip;
        public ADDR_FMT Fmt = ADDR_FMT.STREET_FIRST;

        /// <summary>
        /// Never null, because SetCountryKey turns null into "". Any key is accepted, and one
        /// missing from the table gives an empty country name.
        /// </summary>
        public string CountryKey { get; private set; } = "";

        public List<ADDR_FMT> GetAllAddrFmt()
        {
            return new List<ADDR_FMT> { ADDR_FMT.STREET_FIRST, ADDR_FMT.COUNTRY_FIRST };
        }

        public int CountryCodeCount
        {
            get { return s_Countries.Length; }
        }

        public WXCountryKeyCell GetCountryKeyCell(int iIndex)
        {
            // iIndex must lie in 0 to CountryCodeCount - 1, or the array access throws.
            return s_Countries[iIndex];
        }

        public void SetCountryKey(string strKey)
        {
            CountryKey = strKey ?? "";
        }

        public string GetCountryName()
        {
            foreach (WXCountryKeyCell aCell in s_Countries)
            {
                if (aCell.Key == CountryKey)
                    return aCell.Country;
            }
            return "";
        }

        /// <summary>
        /// Street first: "street, city, state, zip, country". Country first: "country zip state city
        /// street". Empty parts are left out.
        /// </summary>
        public string GetAddrStrByFmt(ADDR_FMT fmt)
        {
            // Example: Street "1 Main St", city "Springfield", state null, zip "12345" and key
            // "US" give "1 Main St, Springfield, 12345, United States". Country first reverses the
            // list and gives "United States 12345 Springfield 1 Main St".
            List<string> listParts = new List<string> { Street, city, state, zip, GetCountryName() };
            if (fmt == ADDR_FMT.COUNTRY_FIRST)
                listParts.Reverse();
            // Null and empty parts are removed before joining, so no doubled separators appear;
            // when every part is empty the result is "".
            listParts.RemoveAll(string.IsNullOrEmpty);
            return string.Join(fmt == ADDR_FMT.COUNTRY_FIRST ? " " : ", ", listParts);
        }
    }

    public class WSBinField : WXAddressObject
    {
        public WSRect Rectangle = null;
        public CARDSIDE Side = CARDSIDE.CardFront;
        public WRECOG_CharSet RegCharSet = WRECOG_CharSet.RECOG_CHARSET_ENG;

        internal WSBinField Clone()
        {
            // MemberwiseClone copies strings and enums as they are. The rectangle is the only
            // object the two would share, so it is copied next.
            WSBinField aBin = (WSBinField)MemberwiseClone();
            if (Rectangle != null)
                aBin.Rectangle = new WSRect(Rectangle.left, Rectangle.top, Rectangle.right, Rectangle.bottom);
            return aBin;
        }
    }
}
