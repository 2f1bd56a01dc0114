using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using WSAEdit;


namespace WSAEdit {
    /// <summary>
    /// WEditUintData_Date
    /// </summary>
    public partial class WEditUintData_Date : System.Windows.Controls.UserControl {

/// <summary>
/// Bubbles, so an ancestor can handle Date_Delete raised from this row and remove it.
/// </summary>
public static readonly System.Windows.RoutedEvent Date_DeleteEvent = System.Windows.EventManager.RegisterRoutedEvent
                            ("Date_Delete", System.Windows.RoutingStrategy.Bubble,
                                                typeof(System.Windows.RoutedEventHandler), typeof(WEditPanel));

/// <summary>
/// On a font change, whichever of columns 0 and 1 currently holds the category takes the new
/// gl_cate. A column closed to 0 stays closed. If both are 0, neither changes.
/// </summary>
private void WEditUintControl_OnMsgPassEditPanelInner(object sender,EditViewInnerPassingEventArgs e) 
{
if(DataElement.Grid_DataFrame.ColumnDefinitions[0].Width.Value!= 0)
 DataElement.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
else if(DataElement.Grid_DataFrame.ColumnDefinitions[1].Width.Value!= 0)
 DataElement.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
}

        private WSBKernel.WSField m_wsField = null;
        private List<WSBKernel.WCFieldCateID> m_List_WCFieldCateID = null;
       
        public WEditUintData_Date()
        {
                    this.InitializeComponent();
                    // The global object must exist when this control is built; both this line and
                    // InitialElement use it without a check.
                    xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(WEditUintControl_OnMsgPassEditPanelInner);
                    // Runs after InitializeComponent because it sets up the named parts.
                    InitialElement();
        }

        private void WEditUintData_Date_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded again after an unload, the control listens again, once: the constructor's
            // subscription is never doubled.
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(WEditUintControl_OnMsgPassEditPanelInner);
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(WEditUintControl_OnMsgPassEditPanelInner);
        }

        private void WEditUintData_Date_Unloaded(object sender, RoutedEventArgs e)
        {
            // Taken out of the view, the control stops listening, so the shared events do not
            // keep it alive or keep calling it.
            xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(WEditUintControl_OnMsgPassEditPanelInner);
        }

        public string GetID()
        {
            return m_strID;
        }

        public void SetID(string strID)
        {
            m_strID = strID;
        }

        public void SetField(ref WSBKernel.WSField Field)
        {
            m_wsField = Field;
            DataElement.SetCurrentField(ref m_wsField);
        }

        private string m_strID;

        private WSBKernel.SHARE_GROUP m_CurrentSharGroup;
        public void SetCurrentShareGroup(WSBKernel.SHARE_GROUP SharGroup)
        {
            m_CurrentSharGroup = SharGroup;
            // Only the birthday group fills the category list. For any other group the list stays
            // as it was, null at first, and the combo gets no items.
            if (m_CurrentSharGroup == WSBKernel.SHARE_GROUP.GROUP_BIRTHDAY)
                m_List_WCFieldCateID = WSBKernel.WSCard.GetCateIDbyShareGroup(WSBKernel.SHARE_GROUP.GROUP_BIRTHDAY);
 
            if (m_List_WCFieldCateID != null)
            {
                // Items are appended, so a second call lists each name twice. Combo index i
                // matches list entry i only while the combo holds nothing else.
                for (int i = 0; i < m_List_WCFieldCateID.Count; i++)
                    DataElement.theCombo.Items.Add(WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(m_List_WCFieldCateID[i]).ToString());
            }
        }

       
        private void InitialElement()
        {
            BN_DeleteElement.Focusable = false;
            System.Windows.GridLength closedExpanderWidth = new GridLength(0, GridUnitType.Pixel);
            // The category width sits in column 0 at rest and moves to column 1 while the pointer
            // is over the row.
            DataElement.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;            
            DataElement.Grid_DataFrame.ColumnDefinitions[1].Width = closedExpanderWidth;
            DataElement.theCombo.SelectionChanged+=new SelectionChangedEventHandler(theCombo_SelectionChanged);
            BN_DeleteElement.Visibility = Visibility.Collapsed;
            Grid_DeleteSpace.ColumnDefinitions[1].Width = closedExpanderWidth;
            // Edit mode closes column 2 and shows the delete button on hover. View mode closes
            // column 3 and makes the text read-only and bold.
            if (xGrobal.GetGlobal().IsEditMode == true)
            {
                DataElement.Grid_DataFrame.ColumnDefinitions[2].Width = closedExpanderWidth;
                Grid_DeleteSpace.MouseEnter += new System.Windows.Input.MouseEventHandler(On_DataMouseEnter);
                Grid_DeleteSpace.MouseLeave += new System.Windows.Input.MouseEventHandler(On_DataMouseLeave);
            }
            else 
            {
                DataElement.Grid_DataFrame.ColumnDefinitions[3].Width = closedExpanderWidth;
                DataElement.theText.IsReadOnly = true;
                DataElement.theText.FontWeight = FontWeights.Bold;
            }
        }

        #region BirthDayDelete
        public event RoutedEventHandler Date_Delete
        {
            add { AddHandler(Date_DeleteEvent, value); }
            remove { RemoveHandler(Date_DeleteEvent, value); }
        }
        void BN_DataDelete(object sender,RoutedEventArgs e )
        {
            RaiseEvent( new System.Windows.RoutedEventArgs( WEditUintData_Date.Date_DeleteEvent ) );
        }
        #endregion

        #region InputDelete
        /// <summary>
        /// Hovering moves the category width from column 0 to column 1, opens the 20-pixel delete
        /// column and shows the delete button; On_DataMouseLeave undoes each step.
        /// </summary>
        void On_DataMouseEnter(object obj, MouseEventArgs e)
        {
            System.Windows.GridLength closedExpanderWidth = new GridLength(00, GridUnitType.Pixel);
            System.Windows.GridLength openedExpanderWidth = new GridLength(20, GridUnitType.Pixel);
            DataElement.Grid_DataFrame.ColumnDefinitions[0].Width = closedExpanderWidth;
            DataElement.Grid_DataFrame.ColumnDefinitions[1].Width = xGrobal.GetGlobal().gl_cate;
            Grid_DeleteSpace.ColumnDefinitions[1].Width = openedExpanderWidth;
            BN_DeleteElement.Visibility = Visibility.Visible;
        }

        void On_DataMouseLeave(object obj, MouseEventArgs e)
        {
         System.Windows.GridLength closedExpanderWidth = new GridLength(00, GridUnitType.Pixel);
         DataElement.Grid_DataFrame.ColumnDefinitions[1].Width = closedExpanderWidth;
        DataElement.Grid_DataFrame.ColumnDefinitions[0].Width = xGrobal.GetGlobal().gl_cate;
        Grid_DeleteSpace.ColumnDefinitions[1].Width = closedExpanderWidth;
        BN_DeleteElement.Visibility = Visibility.Collapsed;
        }   
        #endregion

        void theCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
                // Needs SetCurrentShareGroup to have set the list and SetField to have set the
                // field before any selection is made. An index of -1, or one past the list,
                // matches no entry and changes nothing.
                for (int i = 0; i < m_List_WCFieldCateID.Count; i++)
                    if (DataElement.theCombo.SelectedIndex == i)
                    {
                        WSBKernel.WCFieldCateID wsOldFieldCate = m_wsField.GetCateID();
                        WSBKernel.WCFieldCateID wsCurrentFieldCate = m_List_WCFieldCateID[i];
                        // Choosing the current category again changes nothing. A new category gets
                        // a fresh ID from the working card for that category, and the field moves
                        // to that ID.
                        if (wsOldFieldCate != wsCurrentFieldCate)
                        {
                            WSBKernel.WCFieldID wsNewFieldID = xGrobal.GetGlobal().m_currentCardTemp.GetNewIDbyCate(wsCurrentFieldCate);
                            m_wsField.ChangeFieldID(wsNewFieldID);
                            DataElement.theLabel.Content = DataElement.theCombo.SelectedValue;
                        }
                    }
        }
    }
}
