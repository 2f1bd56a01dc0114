using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using WSBKernel;

namespace WSBUtility
{
    public enum LOG_LEVEL
    {
        DEBUG = 0,
        INFO,
        ERROR
    }
}

namespace WSBSystem
{
    /// <summary>
    /// The system, made once by the program at its start and reached through GetSystem: the
    /// events, the card collection, the open project and its store, the display names and the
    /// product.
    /// </summary>
    public class WSSystem
    {
        private static WSSystem s_System = null;

        private readonly WSProduct m_Product;
        private readonly WSEvent m_Event = new WSEvent();
        private readonly WSDB m_DB = new WSDB();
        private readonly WSDisplayCard m_DisplayCard = new WSDisplayCard();
        private readonly WSGlobalObj m_GlobalObj;
        private readonly WSCommand m_Command;
        private readonly SynchronizationContext m_EventContext;
        private readonly Dictionary<string, Dictionary<int, string>> m_UIStrings = new Dictionary<string, Dictionary<int, string>>();
        private WSProject m_Project = null;
        private int m_iLastDBID = 0;

        /// <summary>
        /// Made on the program's UI thread, the system hands a new card to the collection through
        /// that thread's queue, after the command that added it has run.
        /// </summary>
        public WSSystem(WSProduct rProduct)
        {
            m_Product = rProduct;
            m_GlobalObj = new WSGlobalObj(this);
            m_Command = new WSCommand(m_Event);
            m_EventContext = SynchronizationContext.Current;
            s_System = this;
        }

        public static WSSystem GetSystem()
        {
            return s_System;
        }

        public WSEvent GetEvent() { return m_Event; }
        public WSGlobalObj GetGlobalObj() { return m_GlobalObj; }
        public WSDisplayCard GetDisplayCard() { return m_DisplayCard; }
        public WSProduct GetProduct() { return m_Product; }
        public WSDB GetDB() { return m_DB; }
        public WSCommand GetCommand() { return m_Command; }
        public WSProject GetCurrProject() { return m_Project; }

        public WSProject OpenProject(string strFolder)
        {
            Directory.CreateDirectory(strFolder);
            m_Project = new WSProject(strFolder, ++m_iLastDBID);
            return m_Project;
        }

        #region Cards
        /// <summary>
        /// Gives the card an ID and stores it, then puts it in the collection and raises Save with
        /// it (when bNotify).
        /// </summary>
        public bool AddCard(ref WSCard rCard, bool bLog, bool bNotify)
        {
            WSCard aCard = rCard;
            aCard.CardID = m_DB.NewCardID();
            m_DB.SetCard(m_Project.DBID, aCard);
            if (bLog)
                WriteLog("WSSystem.log", WSBUtility.LOG_LEVEL.INFO, "Card " + aCard.CardID + " added");

            SendOrPostCallback putInCollection = o =>
            {
                m_GlobalObj.CardCollection.Add(aCard);
                if (bNotify)
                    m_Event.NotifyCardCollectionChange(this, CardCollectionArgActions.Save, aCard);
            };
            if (m_EventContext != null)
                m_EventContext.Post(putInCollection, null);
            else
                putInCollection(null);
            return true;
        }

        /// <summary>
        /// Takes the card out of the store and the collection (the current card moves to a
        /// neighbour) and raises OnCardDeleted (when bNotify).
        /// </summary>
        public bool DeleteCard(WSCard rCard, bool bLog, bool bNotify)
        {
            bool bResult = m_DB.DeleteCard(m_Project.DBID, rCard.CardID);
            m_GlobalObj.CardCollection.Remove(rCard);
            if (bLog)
                WriteLog("WSSystem.log", WSBUtility.LOG_LEVEL.INFO, "Card " + rCard.CardID + " deleted");
            if (bNotify)
                m_Event.NotifyCardDeleted(this, rCard);
            return bResult;
        }
        #endregion

        /// <summary>
        /// Appends a line to the log file in the project folder (the program's folder when no
        /// project is open).
        /// </summary>
        public void WriteLog(string strFile, WSBUtility.LOG_LEVEL level, string strText)
        {
            string strFolder = m_Project != null ? m_Project.Folder : AppDomain.CurrentDomain.BaseDirectory;
            File.AppendAllText(Path.Combine(strFolder, strFile), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + level + "] " + strText + Environment.NewLine);
        }

        /// <summary>
        /// The string id of the string table strFile (lines "id=text") beside the program; "" when
        /// the table or the id is not there.
        /// </summary>
        public string GetUIString(string strFile, int iID)
        {
            Dictionary<int, string> aTable;
            if (!m_UIStrings.TryGetValue(strFile, out aTable))
            {
                aTable = new Dictionary<int, string>();
                string strPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strFile);
                if (File.Exists(strPath))
                {
                    foreach (string strLine in File.ReadAllLines(strPath))
                    {
                        int iSplit = strLine.IndexOf('=');
                        int iKey;
                        if (iSplit > 0 && int.TryParse(strLine.Substring(0, iSplit), out iKey))
                            aTable[iKey] = strLine.Substring(iSplit + 1);
                    }
                }
                m_UIStrings[strFile] = aTable;
            }

            string strText;
            return aTable.TryGetValue(iID, out strText) ? strText : "";
        }
    }
}
