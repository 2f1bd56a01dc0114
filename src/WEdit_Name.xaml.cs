/*
 * Edits a card's name group, in which First, Middle and Last rows sit above a read-only Full row
 * that displays the group's Name. SetGroup binds the three rows to the group's NameFirst,
 * NameMiddle and NameLast fields. Every text change in those rows, and every general-option
 * change, calls EditFullName to refresh Full. For the card's first name group, that name is also
 * passed on through a shared system event. The delete and add-group buttons raise bubbling routed
 * events for a parent to handle, and the control follows the shared font-change event by resizing
 * its category columns.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using WSBKernel;
using WSBSystem;

namespace WSAEdit
{
    /// <summary>
    /// Interaction logic for WEdit_Name.xaml
    /// </summary>
    public partial class WEdit_Name : UserControl
    {
        /// <summary>
        /// Set by SetGroup; the name-group reference stays null unless the bound group's type is
        /// exactly WSNameGroup. EditFullName reads its Name, so it needs SetGroup to have bound
        /// such a group first.
        /// </summary>
        private WSGroup m_CurrentGroup = null;
        private WSNameGroup m_CurrentNameGroup = null;
        /// <summary>
        /// The three fields are taken from the bound group and handed by ref to their rows.
        /// </summary>
        private WSField m_FirstField = null;
        private WSField m_MiddleField = null;
        private WSField m_LastField = null;
        private MLG_WEDIT m_Mlg = new MLG_WEDIT();

        #region *** Text Font Change ***

        private void OnTextFontChange(Object sender, EditViewInnerPassingEventArgs e)
        {
            // The event arguments are not read; the width comes from gl_cate. Whichever of Full's
            // two columns is nonzero gets the width, while First, Middle and Last always use
            // column 0. If both of Full's columns are zero, nothing changes.
            if (Full.Grid_DataFrame.ColumnDefinitions[0].Width.Value != 0)
            {
                this.Full.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
                this.First.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
                this.Middle.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
                this.Last.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            }
            else if (this.Full.Grid_DataFrame.ColumnDefinitions[1].Width.Value != 0)
            {
                this.Full.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
                this.First.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
                this.Middle.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
                this.Last.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            }
        }
        #endregion

        /// <summary>
        /// Returns the one MLG_WEDIT instance that is created with the control.
        /// </summary>
        public MLG_WEDIT Text
        {
            get
            {
                return m_Mlg;
            }
        }

        public WEdit_Name()
        {
            InitializeComponent();

            // Handlers are attached in the constructor, removed on Unloaded and attached again on
            // a later Loaded.
            WSSystem.GetSystem().GetEvent().OnGeneralOptionModify += new EventHandler(OnGeneralOptionModify_NameSpellChange);
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);

            // InitialElement runs only from the constructor, so the TextChanged handlers are
            // attached once for each instance.
            InitialElement();
        }

        private void WEdit_Name_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded again after an unload, the control listens again, once: the constructor's
            // subscription is never doubled.
            WSSystem.GetSystem().GetEvent().OnGeneralOptionModify -= new EventHandler(OnGeneralOptionModify_NameSpellChange);
            WSSystem.GetSystem().GetEvent().OnGeneralOptionModify += new EventHandler(OnGeneralOptionModify_NameSpellChange);
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);
        }

        private void WEdit_Name_Unloaded(object sender, RoutedEventArgs e)
        {
            // Taken out of the view, the control stops listening, so the shared events do not
            // keep it alive or keep calling it.
            WSSystem.GetSystem().GetEvent().OnGeneralOptionModify -= new EventHandler(OnGeneralOptionModify_NameSpellChange);
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
        }

        private WSSystem GetSystem()
        {
            return WSSystem.GetSystem();
        }

        private void InitialElement()
        {
            this.BN_GroupDelete.Visibility = Visibility.Hidden;
            GroupTitle.Content = GetSystem().GetDisplayCard().GroupName(SHARE_GROUP.NameGroup).ToString();

            // Middle is hidden when the product turns middle names off, or when the display card
            // gives the middle-name field an empty name.
            if (!GetSystem().GetProduct().IsDisplayMiddleName)
                Middle.Visibility = Visibility.Hidden;
            else
            {
                if (WSSystem.GetSystem().GetDisplayCard().FieldName(WCFieldID.NameMiddle).ToString() == "")
                    Middle.Visibility = Visibility.Hidden;
                else Middle.Visibility = Visibility.Visible;
            }

            // Each row gets a zero-width column 1 and the shared category width in column 0, so
            // OnTextFontChange takes its first branch unless gl_cate is zero.
            GridLength g = new GridLength(0, GridUnitType.Pixel);

            this.First.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            this.First.Grid_DataFrame.ColumnDefinitions[1].Width = g;

            this.Middle.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            this.Middle.Grid_DataFrame.ColumnDefinitions[1].Width = g;

            this.Last.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            this.Last.Grid_DataFrame.ColumnDefinitions[1].Width = g;

            Full.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
            Full.Grid_DataFrame.ColumnDefinitions[1].Width = g;

            // Full is read-only; its text is set only by EditFullName.
            this.Full.theText.IsReadOnly = true;
            this.Full.theLabel.Content = WSSystem.GetSystem().GetDisplayCard().FieldName(WCFieldID.NameFull).ToString();
            
            this.First.theText.TextChanged += new TextChangedEventHandler(theText_TextChanged_First);
            this.Middle.theText.TextChanged += new TextChangedEventHandler(theText_TextChanged_Middle);
            this.Last.theText.TextChanged += new TextChangedEventHandler(theText_TextChanged_Last);

            // In edit mode Full gets a gray background. In view mode the add-group button is
            // hidden, all texts are bold and every row is read-only.
            if (xGrobal.GetGlobal().IsEditMode)
            {
                this.Full.theText.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
            }
            else
            {
                this.BN_GroupAdder.Visibility = Visibility.Hidden;
                this.Full.theText.FontWeight = FontWeights.Bold;
                this.First.theText.FontWeight = FontWeights.Bold;
                this.Middle.theText.FontWeight = FontWeights.Bold;
                this.Last.theText.FontWeight = FontWeights.Bold;

                First.theText.IsReadOnly = true;
                Middle.theText.IsReadOnly = true;
                Last.theText.IsReadOnly = true;
            }

        }

        #region *** Information edit FullName ***

        void OnGeneralOptionModify_NameSpellChange(object sender, EventArgs e)
        {
            EditFullName();
        }

        void theText_TextChanged_First(object sender, TextChangedEventArgs e)
        {
            EditFullName();
        }

        void theText_TextChanged_Middle(object sender, TextChangedEventArgs e)
        {
            EditFullName();
        }

        void theText_TextChanged_Last(object sender, TextChangedEventArgs e)
        {
            EditFullName();
        }

        public void EditFullName()
        {
            // Full shows the group's Name as the group reports it; the three row texts are not
            // joined here.
            string strFN = m_CurrentNameGroup.Name;
            Full.theText.Text = strFN;

            // This is a reference comparison: the name is only passed on when the bound group is
            // the same object as the card's first name group.
            if (m_CurrentGroup == xGrobal.GetGlobal().m_currentCardTemp.Name[0])
                WSSystem.GetSystem().GetEvent().NotifyPassEventFieldToTagofEdit(this, xGrobal.wParamMem.EditFirstGroupFullName, strFN);
        }
        #endregion

        public void SetGroup(ref WSBKernel.WSGroup wsGroup)
        {
            m_CurrentGroup = wsGroup;

            // The exact type is compared, so a type derived from WSNameGroup does not match and
            // the name-group reference stays null.
            if (wsGroup.GetType() == typeof(WSBKernel.WSNameGroup))
            {
                m_CurrentNameGroup = wsGroup as WSNameGroup;
            }
            
            // Fields are looked up through the group's category indexer, and each row is given its
            // field by ref.
            m_FirstField = m_CurrentGroup[WSBKernel.WCFieldCateID.NameFirst];
            First.SetCurrentField(ref m_FirstField);

            m_MiddleField = m_CurrentGroup[WSBKernel.WCFieldCateID.NameMiddle];
            Middle.SetCurrentField(ref m_MiddleField);

            m_LastField = m_CurrentGroup[WSBKernel.WCFieldCateID.NameLast];
            Last.SetCurrentField(ref m_LastField);
        }

        private void BN_DeleteName_Click(object sender, RoutedEventArgs e)
        {
            // The event bubbles up from this control, so any parent element can handle it.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(WEdit_Name.Name_DeleteEvent);
            RaiseEvent(newEventArgs);
        }


        /// <summary>
        /// The event is registered under the owner type WEditPanel, not under WEdit_Name.
        /// </summary>
        public static readonly RoutedEvent Name_DeleteEvent = EventManager.RegisterRoutedEvent(
            "Name_Delete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WEditPanel));
        // Provide CLR accessors for the event. 
        public event RoutedEventHandler Name_Delete { add { AddHandler(Name_DeleteEvent, value); } remove { RemoveHandler(Name_DeleteEvent, value); } }

        private void BN_NameGroupAdder_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(WEdit_Name.Name_AddGroupEvent);
            RaiseEvent(newEventArgs);
        }

        public static readonly RoutedEvent Name_AddGroupEvent = EventManager.RegisterRoutedEvent(
           "Name_AddGroup", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WEditPanel));
        // Provide CLR accessors for the event. 
        public event RoutedEventHandler Name_AddGroup { add { AddHandler(Name_AddGroupEvent, value); } remove { RemoveHandler(Name_AddGroupEvent, value); } }

        #region *** Mouse Event ***

        private void Group_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the group always hides the delete button.
            this.BN_GroupDelete.Visibility = Visibility.Hidden;
        }

        private void Group_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // With only one name group on the card the delete button stays hidden, so the last
            // group cannot be deleted here. With more than one, it is shown only in edit mode; in
            // view mode it keeps its current state.
            if (xGrobal.GetGlobal().m_currentCardTemp.Name.Count == 1)
                BN_GroupDelete.Visibility = Visibility.Hidden;
            else
            {
                if (xGrobal.GetGlobal().IsEditMode)
                    this.BN_GroupDelete.Visibility = Visibility.Visible;
            }
        }

        #endregion
    }
}
