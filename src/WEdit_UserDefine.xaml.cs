using System;
using System.Windows;
using System.Windows.Controls;

namespace WSAEdit
{
    /// <summary>
    /// WEdit_UserDefine.xaml 的互動邏輯
    /// </summary>
    public partial class WEdit_UserDefine : UserControl
    {
        /// <summary>
        /// Always USER_DEFINE; passed to every row this panel builds so each row knows which card
        /// group its field belongs to.
        /// </summary>
        private WSBKernel.SHARE_GROUP GetCurrentShareGroup()
        {
            return WSBKernel.SHARE_GROUP.USER_DEFINE;
        }
        public WEdit_UserDefine()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A font change resizes the label column of every user-defined row.
        /// </summary>
        private void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            foreach (WEditUintControl aRow in StackPanelData.Children)
                // 應該是跟 Middle Name 的寬度一樣
                aRow.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
        }

        /// <summary>
        /// Rebuilds the panel from scratch: rows are cleared before being regenerated, so calling
        /// this twice does not duplicate them.
        /// </summary>
        public void InitialElement()
        {
            // Clear all children first
            this.StackPanelData.Children.Clear();

            GroupTitle.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().GroupName(WSBKernel.SHARE_GROUP.USER_DEFINE).ToString();

            System.Collections.Generic.List<WSBKernel.WCFieldCateID> listIDs = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP.USER_DEFINE);
            GroupTitle.Focusable = false;

            // The title and border are shown again whatever the mode; an empty definition list
            // collapses them below.
            this.GroupTitle.Visibility = Visibility.Visible;
            this.BorderUserDefine.Visibility = Visibility.Visible;
            this.InitialUIData_UserDefine();
        }

        private void WEdit_UserDefine_Loaded(object sender, RoutedEventArgs e)
        {
            if (null != xGrobal.GetGlobal())
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += OnTextFontChange;
        }

        private void WEdit_UserDefine_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (null != xGrobal.GetGlobal())
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= OnTextFontChange;
        }

        private WEditUintControl m_WEditUintControl = null;
        /// <summary>
        /// Shows one row per valid user-defined definition, in the definitions' order, bound to the
        /// card's field with that definition's FieldID. A definition the card has no field for gets
        /// a new empty field appended to the card.
        /// </summary>
        private void InitialUIData_UserDefine()
        {
            System.Collections.Generic.List<WSBSystem.WCUserDefine> Item = WSBSystem.WSSystem.GetSystem().GetCurrProject().GetProjectSetting().GetValidateUserDefine();

            if (Item.Count != 0)
            {
                int iLength = xGrobal.GetGlobal().m_currentCardTemp.UserDefine.Count;
                for (int j = 0; j < Item.Count; j++)
                {
                    // Each definition is matched by FieldID anywhere in the card's list.
                    int i = 0;
                    while (i < xGrobal.GetGlobal().m_currentCardTemp.UserDefine.Count
                        && (null == xGrobal.GetGlobal().m_currentCardTemp.UserDefine[i] || xGrobal.GetGlobal().m_currentCardTemp.UserDefine[i].FieldID != Item[j].FieldID))
                        i++;

                    if (i < xGrobal.GetGlobal().m_currentCardTemp.UserDefine.Count)
                    {
                        WSBKernel.WSField wsf = xGrobal.GetGlobal().m_currentCardTemp.UserDefine[i];
                        this.AddUintData(ref wsf, Item[j].Name);
                    }
                    else
                    {
                        WSBKernel.WSField wsfAdd = new WSBKernel.WSField(Item[j].FieldID);
                        xGrobal.GetGlobal().m_currentCardTemp.UserDefine.Add(wsfAdd);
                        this.AddUintData(ref wsfAdd, Item[j].Name);
                    }
                }
            }
            else
            {
                // No definitions configured: the whole group is hidden, even in edit mode.
                this.GroupTitle.Visibility = Visibility.Collapsed;
                this.BorderUserDefine.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Builds one read/write row bound to the given field and appends it; rows are added in the
        /// same order as the calls.
        /// </summary>
        public void AddUintData(ref WSBKernel.WSField wsField, string strWCdefName)
        {
            GridLength ZeroWidth = new GridLength(0, GridUnitType.Pixel);
            this.m_WEditUintControl = new WEditUintControl();
            // 應該是跟 Middle Name 的寬度一樣
            this.m_WEditUintControl.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            // Width 0 hides the category combo column; user-defined fields take their name from
            // the definition instead.
            this.m_WEditUintControl.Grid_DataFrame.ColumnDefinitions[1].Width = ZeroWidth;
            this.m_WEditUintControl.SetCurrentShareGroup(GetCurrentShareGroup());
            this.m_WEditUintControl.SetCurrentField(ref wsField);
            // The row keeps its field, which the delete looks up in the card's list.
            this.m_WEditUintControl.Tag = wsField;
            // Set after SetCurrentField, which also writes the label, so the definition name wins
            // over the category name.
            this.m_WEditUintControl.theLabel.Content = strWCdefName;

            // Add a dynamic ContextMenu to the UserDefine label 
            System.Windows.Controls.ContextMenu theLabelMenu = new System.Windows.Controls.ContextMenu();
            System.Windows.Controls.MenuItem menuItemReset = new System.Windows.Controls.MenuItem();
            System.Windows.Controls.Menu mainGridMenu = new System.Windows.Controls.Menu();
            mainGridMenu.Items.Add(menuItemReset);

            // Set up the menu options
            menuItemReset.Header = "ReSetUserControl";
            

            // Add a handler to respond to each menu item's click event
            menuItemReset.Click += new System.Windows.RoutedEventHandler(this.menuItemReset_Click);

            theLabelMenu.Items.Add(mainGridMenu);
            this.m_WEditUintControl.theLabel.ContextMenu = theLabelMenu;
            this.StackPanelData.Children.Add(this.m_WEditUintControl);
        }

        /// <summary>
        /// "ReSetUserControl" on a row's label: empties the row's text, and so its field.
        /// </summary>
        private void menuItemReset_Click(object sender, RoutedEventArgs e)
        {
            Label theLabel = (Label)((ContextMenu)((Menu)((MenuItem)sender).Parent).Parent).PlacementTarget;
            WEditUintControl theRow = (WEditUintControl)((Grid)theLabel.Parent).Parent;
            theRow.theText.Text = "";
            xGrobal.GetGlobal().EnableModify(true);
        }

        /// <summary>
        /// Row i in the panel follows the definitions' order, which the card's UserDefine list need
        /// not: a field appended for a definition the card lacked sits at its end. The row is cut
        /// at its own index and its field wherever the card holds it.
        /// </summary>
        private void UserControl_UserDefine_Delete(object sender, RoutedEventArgs e)
        {
             int i = 0;
            foreach (Object et in StackPanelData.Children)
            {
                if (et == sender)
                {
                    int iField = 0;
                    while (iField < xGrobal.GetGlobal().m_currentCardTemp.UserDefine.Count && xGrobal.GetGlobal().m_currentCardTemp.UserDefine[iField] != ((WEditUintControl)et).Tag)
                        iField++;
                    xGrobal.GetGlobal().m_currentCardTemp.UserDefine.RemoveAt(iField);
                    StackPanelData.Children.RemoveAt(i);
                    xGrobal.GetGlobal().EnableModify(true);

                    break;
                }
                i++;
            }
        }
    }
}
