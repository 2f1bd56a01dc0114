using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace WSAEdit
{
    /// <summary>
    /// WEditUintControl_Date.xaml 的交互逻辑
    /// </summary>
    public partial class WEditUintControl_Date : System.Windows.Controls.UserControl
    {
        private void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            // wParam carries the new font size and must unbox as an int, otherwise the cast
            // throws.
            int iFontSize = (int)e.wParam;

            theLabel.FontSize = iFontSize;
            theText.FontSize = iFontSize;
            theCombo.FontSize = iFontSize;
            theDate.FontSize = iFontSize;
        }

        WSBKernel.WSField m_wsf = null;
        public WEditUintControl_Date()
        {
            this.InitializeComponent();
        }
        private void WEditUintControl_Date_Loaded(object sender, RoutedEventArgs e)
        {
            if (xGrobal.GetGlobal() != null)
            {
                // Only done when the global object exists. The handler is added on every Loaded
                // and removed on Unloaded, so a reloaded control subscribes once.
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += new xEvent.EvenPassEditPanel(OnTextFontChange);
                // Applies the current global size at once, because the font change event covers
                // only later changes.
                SetFontSize(xGrobal.GetGlobal().g_GrobalFontSizeEdit);
            }
        }

        private void WEditUintControl_Date_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (xGrobal.GetGlobal() != null)
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= new xEvent.EvenPassEditPanel(OnTextFontChange);
        }
         private void SetFontSize(int iFontSize)
        {
            theLabel.FontSize = iFontSize;
            theText.FontSize = iFontSize;
            theCombo.FontSize = iFontSize;
            theDate.FontSize = iFontSize;
        }
         
         public void SetCurrentField(ref WSBKernel.WSField wsf)
         {
             // A null field is kept, which makes the change handlers below skip writing back.
             m_wsf = wsf;
             if (m_wsf != null)
             {
                 // The date picker and the text box both take the field's string form. Setting
                 // their text can raise their change events, which write the same value back to
                 // the field.
                 theDate.Text = m_wsf.ToString();
                theText.Text = m_wsf.ToString();
                 theLabel.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(m_wsf.GetCateID()).ToString();
                 // When the category name is not among the combo items, IndexOf gives -1 and the
                 // combo shows no selection.
                 theCombo.SelectedIndex = theCombo.Items.IndexOf(WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(m_wsf.GetCateID()).ToString());
             }
         }
    
        private void On_Date_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (m_wsf != null)
            {
                // Runs when the picker's date changes and writes the picker's text to the field.
                m_wsf.SetValue(theDate.Text);
            }
        }
        private void On_TextChanged(object sender, RoutedEventArgs e)
        {
            if (m_wsf != null)
            {
                m_wsf.SetValue(theText.Text);
            }
        }

        private void theCombo_DropDownClosed(object sender, EventArgs e)
        {
            // The dropdown choice is not written to the field; closing it only marks the record as
            // modified.
            xGrobal.GetGlobal().EnableModify(true);
        }

        private void theDate_KeyUp(object sender, KeyEventArgs e)
        {
            xGrobal.GetGlobal().EnableModify(true);
        }

        private void theDate_CalendarClosed(object sender, RoutedEventArgs e)
        {
            xGrobal.GetGlobal().EnableModify(true);
        }

        private void theDate_PreviewMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
        }
    }
}
