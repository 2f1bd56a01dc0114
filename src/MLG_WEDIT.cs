/*
 * Looks up the text for a UI label by key. The key string is parsed into a strID member, and that
 * member's number selects an entry in the system's "WEDIT.MLG" string table. If no system exists,
 * the lookup returns an empty string.
 */
using System;
using WSBSystem;

namespace WSAEdit
{
    public class MLG_WEDIT
    {
       
        public enum strID{
            /// <summary>
            /// Numbering starts at 1, so 0 belongs to no member and can serve as the "unknown key"
            /// value that GetIDByString returns.
            /// </summary>
            ID_READMODE =1,
            ID_EDITMODE,
            ID_RECOVERY,
            ID_PRECARD,
            ID_NEXTCARD,
            ID_BACKVIEW,   
            ID_ADDNAMEGROUP,        
            ID_ADDORGANIZATIONGROUP,        
            ID_PICLOAD,        
            ID_DELETECARD,
            IDI_PARTITIALSELECT,
            IDI_REFRAME,
            IDI_ROTATION,
            IDI_RESCAN,
            IDI_RECOGNIZEAGAIN,
            IDI_EXCHANGE_FRONT_BACK,
            IDI_KERNEL,
            IDI_LANGUAGE,
            IDI_REFRAME_MESSAGE,
            IDI_ANGLE,
            IDI_ROTATION_BN,
            IDI_RESCAN_BN,
            IDI_FRONTSIDE,
            IDI_BACKSIDE,
            IDI_BOTHSIDE,
            IDI_RECOGNIZEAGAIN_BN,
            IDI_EXCHANGE_FRONT_BACK_MESSAGE,
            IDI_SAVEIMAGE,
            IDI_DELETEIMAGE,
            IDI_STRENTCHIMAGE,
        };
        public string this[string strKey]
        {
            get
            {   
                // An unknown key still goes to the table, as id 0, rather than stopping here.
                strID eID = GetIDByString(strKey);
                if (WSSystem.GetSystem() != null)
                {
                    // The int value of the member is the table index; for example "ID_EDITMODE"
                    // gives 2.
                    return WSSystem.GetSystem().GetUIString("WEDIT.MLG", (int)eID);
                }
                else
                    return "";           
            }
            
        }
        /// <summary>
        /// Enum.Parse matches member names case-sensitively, and it also accepts a numeric string
        /// such as "3".
        /// </summary>
        public static strID GetIDByString(string oneStr)
        {
            try
            {
                return (strID)Enum.Parse(typeof(strID), oneStr);
            }
            catch (Exception)
            {
                // A null, empty or unmatched key makes Enum.Parse throw; the catch turns every
                // such failure into 0.
                return 0;
            }
        }
       
    }
}
