/*
 * Runs the navigation toolbar of the edit view: it saves the card being left, steps through the
 * shared card collection, shows the position as "current/total" and turns buttons on and off.
 * While loaded, it listens to the system's shared events for card deletion, view-mode switches and
 * messages from WEditPanel. It reports its own actions back through the same event hub. CheckPage
 * is the common step after every change: it syncs the global current card from the collection and
 * recomputes the label and button states.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WSBSystem;
using WSBKernel;

namespace WSAEdit
{
    /// <summary>
    /// WEditToolBar.xaml 的互動邏輯
    /// </summary>
    public partial class WEditToolBar : System.Windows.Controls.UserControl
    {
        // private vars
        private bool m_bIsDataDelete = false;
        /// <summary>
        /// Created with the toolbar and handed out unchanged through the Text property.
        /// </summary>
        private MLG_WEDIT m_Mlg = new MLG_WEDIT();
        /// <summary>
        /// The mode to return to when leaving editing; it stays at the enum's default value until a
        /// switch into EditVM records one.
        /// </summary>
        private ViewMode m_PreViewMode;


        public WEditToolBar()
        {

            InitializeComponent();

        }
        
        private void WEditToolBar_Loaded(object sender, RoutedEventArgs e)
        {            
            // If no system exists yet at load time, no handlers are hooked, and this toolbar never
            // reacts to later events.
            if (GetSystem() != null)
            {
                GetSystem().GetEvent().OnCardDeleted += new WSEvent.EventCard(WEditToolBar_OnCardDeleted);
                GetSystem().GetEvent().OnViewModeSwitch += new WSEvent.EventSwitchModeChange(OnViewModeSwitch);
                GetSystem().GetEvent().OnMsgPassFieldtoToolBarofEdit += new WSEvent.EventPassInEdit(WEditToolBar_OnMsgPassFieldtoToolBarofEdit);
            }
            
            
        }

        private void WEditToolBar_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (GetSystem() != null)
            {
                GetSystem().GetEvent().OnCardDeleted -= new WSEvent.EventCard(WEditToolBar_OnCardDeleted);
                GetSystem().GetEvent().OnViewModeSwitch -= new WSEvent.EventSwitchModeChange(OnViewModeSwitch);
                GetSystem().GetEvent().OnMsgPassFieldtoToolBarofEdit -= new WSEvent.EventPassInEdit(WEditToolBar_OnMsgPassFieldtoToolBarofEdit);
            }
        }

        

        /// <summary>
        /// Returns the shared WSSystem instance, or null while none exists.
        /// </summary>
        public WSSystem GetSystem()
        {
            if (WSSystem.GetSystem() != null)
                return WSSystem.GetSystem();
            else
                return null;

        }

        public MLG_WEDIT Text
        {
            get
            {
                return m_Mlg;
            }
        }
        private void OnViewModeSwitch(object sender, SwitchModeEventArgs e)
        {
            // The previous mode is kept only when entering from another mode. For example,
            // Browse→Edit followed by Edit→Edit leaves Browse stored, so the back button never
            // returns to editing itself.
            if (e.CurrentVM == WSBSystem.ViewMode.EditVM)
            {
                if (e.PreVM != WSBSystem.ViewMode.EditVM)
                    m_PreViewMode = e.PreVM;
                CheckPage();
            }
        }

        private void WEditToolBar_OnCardDeleted(object sender, CardEventArgs e)
        {
            if (xGrobal.GetGlobal().IsEditMode)
            {
                CheckPage();
                // Set after CheckPage. The previous button clears this flag before its save; a
                // deletion during that save sets it, and that press then takes the collection's
                // current card instead of Last().
                m_bIsDataDelete = true;
            }
        }

        private void WEditToolBar_OnMsgPassFieldtoToolBarofEdit(object sender, EditViewEventArgs e)
        {
            // Only messages sent by a WEditPanel are acted on; the same event raised by any other
            // sender is ignored.
            if (sender.GetType() == typeof(WEditPanel))
            {
                if (e.wParam.GetType() == typeof(xGrobal.wParamMem))
                {
                    switch ((xGrobal.wParamMem)e.wParam)
                    {
                        case xGrobal.wParamMem.RecognitionAgain:
                            {
                                if (e.lParam.GetType() == typeof(xGrobal.lParamMem))
                                {
                                    switch ((xGrobal.lParamMem)e.lParam)
                                    {
                                        // While recognition reruns, the four buttons that leave or
                                        // change the current card are locked.
                                        case xGrobal.lParamMem.Start:
                                            {
                                                BN_BackVM.IsEnabled = false;
                                                BN_NextData.IsEnabled = false;
                                                BN_PreData.IsEnabled = false;
                                                BN_Recovery.IsEnabled = false;
                                            }
                                            break;
                                        case xGrobal.lParamMem.End:
                                            {
                                                // All four are re-enabled without regard to the card
                                                // position; the edge limits come back on the next
                                                // CheckPage.
                                                BN_BackVM.IsEnabled = true;
                                                BN_NextData.IsEnabled = true;
                                                BN_PreData.IsEnabled = true;
                                                BN_Recovery.IsEnabled = true;
                                            }
                                            break;
                                    }
                                }
                            }
                            break;
                        case xGrobal.wParamMem.CheckPage:
                            {
                                CheckPage();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 資料復原
        /// </summary>
        private void BN_Recovery_Click(object sender, RoutedEventArgs e)
        {
            if (WSSystem.GetSystem() != null)
            {
                // Recovery is requested only when the global state reports a modification;
                // otherwise the click does nothing.
                if (xGrobal.GetGlobal().IsModifyed())
                    WSSystem.GetSystem().GetEvent().NotifyPassEventToolBarToFieldofEdit(this, xGrobal.wParamMem.Recovery, null);
            }
        }

        /// <summary>
        /// 回到前一個VIEWMODE
        /// </summary>
        private void BN_BackVM_Click(object sender, RoutedEventArgs e)
        {
            if (WSSystem.GetSystem() != null)
            {

                // The edit view flag is cleared and the panel is told about the exit before the
                // mode switch, so the panel handles BackVM while still in edit mode.
                xGrobal.GetGlobal().IsEditView = false;
                WSSystem.GetSystem().GetEvent().NotifyPassEventToolBarToFieldofEdit(this, xGrobal.wParamMem.BackVM, null);
                WSSystem.GetSystem().GetCommand().RunSwitchViewMode(m_PreViewMode, EditCmd.None);
            }
        }

        /// <summary>
        /// 前一筆資料
        /// </summary>
        private void BN_PreData_Click(object sender, RoutedEventArgs e)
        {
            m_bIsDataDelete = false;

            WSSystem.GetSystem().GetEvent().NotifyPassEventToolBarToFieldofEdit(this, xGrobal.wParamMem.DataSave, null);

            // Set again only if a deletion arrived during the save above; otherwise the flag
            // cleared before the save is still false.
            if (m_bIsDataDelete)
            {
                xGrobal.GetGlobal().m_currentCard = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();
                m_bIsDataDelete = false;
            }
            else
                xGrobal.GetGlobal().m_currentCard = WSSystem.GetSystem().GetGlobalObj().CardCollection.Last();


            CheckPage();
            WSSystem.GetSystem().GetEvent().NotifyCardSelectedChange(this, xGrobal.GetGlobal().m_currentCard);


        }

        /// <summary>
        /// 下一筆資料
        /// </summary>
        private void BN_NextData_Click(object sender, RoutedEventArgs e)
        {

            // Saving comes first so the edits land on the card being left before Next() moves the
            // collection.
            WSSystem.GetSystem().GetEvent().NotifyPassEventToolBarToFieldofEdit(this, xGrobal.wParamMem.DataSave, null);

            xGrobal.GetGlobal().m_currentCard = WSSystem.GetSystem().GetGlobalObj().CardCollection.Next();

            CheckPage();
            WSSystem.GetSystem().GetEvent().NotifyCardSelectedChange(this, xGrobal.GetGlobal().m_currentCard);
        }

        /// <summary>
        /// 資料標記
        /// </summary>
        private void CheckPage()
        {
            int iTotalMember = 0;
            int iCurrentMember = 0;

            // With no system or no current card, both counts stay 0, the label reads "0/0", and
            // both navigation buttons end up disabled.
            if (WSSystem.GetSystem() != null)
            {
                if (WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() != null)
                {
                    xGrobal.GetGlobal().m_currentCard = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();
                    iTotalMember = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCount();
                    // The collection index is zero-based and the label is one-based: index 2 of 5
                    // cards shows "3/5".
                    iCurrentMember = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCardIndex() + 1;
                }
            }


            WhichData_Label.Content = iCurrentMember.ToString() + "/" + iTotalMember.ToString();

            CheckBNEnable(iTotalMember, iCurrentMember);

        }

        /// <summary>
        /// 按鈕狀態
        /// </summary>
        private void CheckBNEnable(int iTotalMember, int iCurrentMember)
        {
            // Recovery follows whatever card the global state holds, so it stays enabled for a
            // card set earlier even when CheckPage found no current one.
            if (xGrobal.GetGlobal().m_currentCard != null)
                BN_Recovery.IsEnabled = true;
            else
                BN_Recovery.IsEnabled = false;

            BN_PreData.IsEnabled = true;
            BN_NextData.IsEnabled = true;

            // Both checks run independently. At 5/5 only Next is off, at 1/5 only Previous is off,
            // and at 1/1 both are off.
            if (iCurrentMember >= iTotalMember)
            {
                BN_NextData.IsEnabled = false;
            }
            if (iCurrentMember <= 1)
            {
                BN_PreData.IsEnabled = false;
            }
        }

    }
}
