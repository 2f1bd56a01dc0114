/*
 * Shows a card's organization group as three field editors (company, department, position) and
 * lets the host add or delete such groups. SetGroup binds the editors to fields looked up from a
 * WSGroup by category. The constructor sets the layout and view mode, then keeps the editors'
 * label column in step with a shared width whenever the global font-change event fires. Add and
 * delete clicks are not handled here: they raise bubbling routed events for an ancestor to act on.
 */
using System.Windows.Controls;
using System.Xml.Serialization;

using WSBKernel;

using System.Windows.Input;
using System.Windows;
using System.Windows.Documents;
using WSBSystem;
using static WSAEdit.xEvent;

namespace WSAEdit
{
    /// <summary>
    /// WEdit_Organize.xaml 的互動邏輯
    /// </summary>
    public partial class WEdit_Organize : UserControl
    {
        #region   path for update dll
        #region   path private for update
        /// <summary>
        /// The group set by SetGroup; the three fields below are taken from it there and stay null
        /// until it is called.
        /// </summary>
        private WSBKernel.WSGroup m_CurrentGroup = null;
        private WSBKernel.WSField m_CompanyField = null;
        private WSBKernel.WSField m_DepartmentField = null;
        private WSBKernel.WSField m_PositionField = null;
        #endregion
        #region   path public for set
       /// <summary>
       /// Looks up each field by its category ID (CO, DE, JT) and hands it to the editor of the
       /// same role, so it must run before the editors have data to show.
       /// </summary>
       public void SetGroup(ref WSBKernel.WSGroup wsGroup)
        {
            m_CurrentGroup = wsGroup;
            m_CompanyField = m_CurrentGroup[WSBKernel.WCFieldCateID.CO];
            Company.SetCurrentField(ref m_CompanyField);

            m_DepartmentField = m_CurrentGroup[WSBKernel.WCFieldCateID.DE];
            Department.SetCurrentField(ref m_DepartmentField);

            m_PositionField = m_CurrentGroup[WSBKernel.WCFieldCateID.JT];
            Position.SetCurrentField(ref m_PositionField);
        }
        #endregion
        #endregion

        /// <summary>
        /// Each control gets its own instance, exposed read-only through Text.
        /// </summary>
        MLG_WEDIT m_Mlg = new MLG_WEDIT();

        public MLG_WEDIT Text
        {
            get { return m_Mlg; }
        }

        public WEdit_Organize()
        {
            InitializeComponent();
            // Subscribing here, before Loaded, lets font changes that arrive before the first
            // Loaded still reach the control.
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new EvenPassEditPanel(OnTextFontChange);
            InitialElement();
        }

        private void WEdit_Organize_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded again after an unload, the control listens again, once: the constructor's
            // subscription is never doubled.
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new EvenPassEditPanel(OnTextFontChange);
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new EvenPassEditPanel(OnTextFontChange);
        }

        private void WEdit_Organize_Unloaded(object sender, RoutedEventArgs e)
        {
            // Taken out of the view, the control stops listening, so the shared events do not
            // keep it alive or keep calling it.
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new EvenPassEditPanel(OnTextFontChange);
        }

        /// <summary>
        /// Company's columns decide for all three editors. If Company's column 0 or, failing that,
        /// its column 1 has a nonzero width, column 0 of every editor is set to the shared gl_cate
        /// width. If both of Company's columns are 0 wide, no width changes.
        /// </summary>
        private void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {

            if (this.Company.Grid_DataFrame.ColumnDefinitions[0].Width.Value != 0)
            {
                this.Company.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
                Department.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
                Position.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            }
            else if (Company.Grid_DataFrame.ColumnDefinitions[1].Width.Value != 0)
            {
                this.Company.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
                Department.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
                Position.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            }
        }

        /// <summary>
        /// Collapses column 1 to 0 px and gives column 0 the shared width, so OnTextFontChange
        /// later takes its first branch unless gl_cate is itself zero wide.
        /// </summary>
        private void InitialElement()
        {
            // Starts hidden; only Group_MouseEnter shows it.
            BN_GroupDelete.Visibility = Visibility.Collapsed;

            // The title comes from the system display card's name for the organization group, not
            // from the bound WSGroup.
            GroupTitle.Content = WSSystem.GetSystem().GetDisplayCard().GroupName(SHARE_GROUP.Organization).ToString();

            Company.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            Company.Grid_DataFrame.ColumnDefinitions[1].Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
            Department.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            Department.Grid_DataFrame.ColumnDefinitions[1].Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
            Position.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            Position.Grid_DataFrame.ColumnDefinitions[1].Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);

            //根據不同View-Mode再行給定(Edit-Mode/Browse-Mode)
            if (xGrobal.GetGlobal().IsEditMode)
            {
                //editmode--> ((show))
            }
            else
            {//browsemode--> ((hide))
                // In browse mode the add button is hidden and all three texts become bold and
                // read-only; edit mode keeps the XAML defaults.
                BN_GroupAdder.Visibility = Visibility.Collapsed;
                Company.theText.FontWeight = FontWeights.Bold;
                Department.theText.FontWeight = FontWeights.Bold;
                Position.theText.FontWeight = FontWeights.Bold;
                Company.theText.IsReadOnly = true;
                Department.theText.IsReadOnly = true;
                Position.theText.IsReadOnly = true;
            }
        }





        /// <summary>
        /// 當點擊新增群組時代落Event, 通知上一層新增群組!!
        /// </summary>
        ///
        private void BN_OrganizationGroupAdder_Click(object sender, RoutedEventArgs e)
        {
            // Only raises the event; adding the group is left to whichever ancestor handles
            // AddGroup_Organization as it bubbles up.
            this.RaiseEvent(new RoutedEventArgs(AddGroupEvent_Organization));
        }

        public event RoutedEventHandler AddGroup_Organization
        {
            add { this.AddHandler(AddGroupEvent_Organization, value); }
            remove { this.RemoveHandler(AddGroupEvent_Organization, value); }
        }

        /// <summary>
        /// Registered with WEditPanel as owner type, though this control raises it; handlers attach
        /// through the CLR event above.
        /// </summary>
        public static readonly RoutedEvent AddGroupEvent_Organization =
            EventManager.RegisterRoutedEvent("AddGroup_Organization",
                RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WEditPanel));

        #region 刪除群組


        /// <summary>
        /// 為了給係統做辨認抑制，在個特定情況下，點此按鈕時要做
        /// 的特殊(落Firing End)
        /// </summary>
        private void BN_Delete_Click(object sender, RoutedEventArgs e)
        {
            // The click is turned into the bubbling Company_Delete event; the deletion itself
            // happens in the handler further up.
            this.RaiseEvent(new RoutedEventArgs(Company_DeleteEvent));
        }


        public event RoutedEventHandler Company_Delete
        {
            add { this.AddHandler(Company_DeleteEvent, value); }
            remove { this.RemoveHandler(Company_DeleteEvent, value); }
        }


        /// <summary>
        /// Like the add event, registered with WEditPanel as owner type.
        /// </summary>
        public static readonly RoutedEvent Company_DeleteEvent =
            EventManager.RegisterRoutedEvent("Company_Delete",
                RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WEditPanel));
        #endregion

        /// <summary>
        /// 滑出群組，刪除隱藏
        /// </summary>
        private void Group_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the group always hides the delete button, whatever the mode.
            BN_GroupDelete.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 滑入群組，刪除出現
        /// </summary>
        private void Group_MouseEnter(object sender, MouseEventArgs e)
        {
            // With exactly one organization group on the temporary card the delete button stays
            // hidden; with two or more it is shown only in edit mode, and in browse mode it keeps
            // its collapsed state.
            if (xGrobal.GetGlobal().m_currentCardTemp.Organization.Count == 1)
                BN_GroupDelete.Visibility = Visibility.Collapsed;
            else
            {
                if(xGrobal.GetGlobal().IsEditMode)
                BN_GroupDelete.Visibility = Visibility.Visible;//顯示 this.BN_GroupDelete
            }

        }
    }
}
