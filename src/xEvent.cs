using System.Windows;

namespace WSAEdit
{
    /// <summary>
    /// wParam: the new edit font size as an int; lParam: the category column width as a
    /// GridLength.
    /// </summary>
    public class EditViewInnerPassingEventArgs : WSBSystem.EditViewEventArgs
    {
        public EditViewInnerPassingEventArgs(object w, object l) : base(w, l)
        {
        }
    }

    /// <summary>
    /// The events inside the edit view, shared by every section and row through xGrobal.
    /// </summary>
    public class xEvent
    {
        public delegate void EvenPassEditPanel(object sender, EditViewInnerPassingEventArgs e);

        public event EvenPassEditPanel OnMsgPassTextFontChange;

        public void NotifyPassEventTextFontChange(object sender, int iFontSize, GridLength glCate)
        {
            if (OnMsgPassTextFontChange != null)
                OnMsgPassTextFontChange(sender, new EditViewInnerPassingEventArgs(iFontSize, glCate));
        }
    }
}
