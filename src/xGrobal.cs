/*
 * Holds the editor-wide state in one static instance, set with SetGlobal and read by controls
 * through GetGlobal. The state includes the modified flag, two working cards, font sizes, the
 * label column width and the view and edit mode flags. The event hub is static and shared; Initial
 * creates it only once, so GetEvent returns null until Initial has run.
 */
using System.Windows;
using WSBKernel;

namespace WSAEdit
{
    public class xGrobal
    {
        // System Status
        private bool g_bModify = false;
        /// <summary>
        /// The working copy of the card; the category editor asks it for new field IDs.
        /// </summary>
        public WSCard m_currentCardTemp = null;
        // 暫時性Card ("檢查" & "取消-還原用")
        
        public WSCard m_currentCard = null;
        // Process Card ("未檢查" & "取消-改變用")
        
        public enum lParamMem
        {
            NAME =0,
            Start,
            End
        }
        public enum wParamMem
        {
            Initial=0,
            BackVM,
            Recovery,
            PartitialSelect_Add,
            Exchange,
            RecognitionAgain,
            SetImageSide,
            EditFirstGroupFullName,
            AddData,
            CollectionChange,
            CategoryChange,
            DataSave,
            CheckPage
        }
        public int g_GrobalFontSizeEdit = 12;
        public int g_GrobalFontSizeTag = 12;
        /// <summary>
        /// Label column width of 100 pixels; controls read it when laid out and again on each font
        /// change.
        /// </summary>
        public System.Windows.GridLength gl_cate = new System.Windows.GridLength(100, System.Windows.GridUnitType.Pixel);
        public void Initial()
        {
            if (g_Event == null)
                g_Event = new xEvent();
        }
        public static void SetGlobal(ref xGrobal rSystem)
        {
            g_Global = rSystem;
        }
        public static xGrobal GetGlobal()
        {
            return g_Global;
        }
        public xEvent GetEvent()
        {
            return g_Event;
        }

        private bool IsEditView_;
        public bool IsEditView
        {
            get
            {
                return IsEditView_;
            }
            set
            {
                IsEditView_ = value;
            }
        }
        private bool IsEditMode_;
        public bool IsEditMode
        {
            get
            {
                return IsEditMode_;
            }
            set
            {
                IsEditMode_ = value;
            }
        }

        /// <summary>
        /// The category editor sets this to true; nothing here clears it, so a caller must pass
        /// false after saving or undoing.
        /// </summary>
        public void EnableModify(bool bEnable)
        {
            g_bModify = bEnable;
        }
        public bool IsModifyed()
        {
            return g_bModify;
        }
        static xGrobal g_Global = null;
        static xEvent g_Event = null;
    }
}
