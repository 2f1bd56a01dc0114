using System.Windows;
using System.Windows.Controls;

using WSAEdit.Properties;

namespace WSAEdit
{
    /// <summary>
    /// WEditGroupAdder.xaml 的互動邏輯
    /// </summary>
    public partial class WEditGroupAdder : Button
    {
        /// <summary>
        /// Subscribes at construction and takes the current edit font size so the button matches
        /// other rows from the start.
        /// </summary>
        public WEditGroupAdder()
        {
            InitializeComponent();
            if (null != xGrobal.GetGlobal())
            {
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += OnTextFontChange;

                BN_GroupAdder.FontSize = xGrobal.GetGlobal().g_GrobalFontSizeEdit;
            }
        }

        private void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            // wParam carries the new font size; the button text is kept 2 points smaller than the
            // field text.
            int iFontSize = (int)e.wParam;
            BN_GroupAdder.FontSize = (double)(iFontSize - 2);
        }

        /// <summary>
        /// Full opacity on hover, half when the pointer leaves, so the adder looks dimmed until
        /// pointed at.
        /// </summary>
        private void BN_GroupAdder_MouseEnter(object obj, RoutedEventArgs e)
        {
            BN_GroupAdder.Opacity = 1.0f;
        }

        private void BN_GroupAdder_MouseLeave(object obj, RoutedEventArgs e)
        {
            BN_GroupAdder.Opacity = 0.5f;
        }
    }
}
