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
        /// Subscribes at construction and takes the current edit font size, 2 points smaller as
        /// after a change, so the button matches other rows from the start.
        /// </summary>
        public WEditGroupAdder()
        {
            InitializeComponent();
            if (null != xGrobal.GetGlobal())
            {
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += OnTextFontChange;

                BN_GroupAdder.FontSize = xGrobal.GetGlobal().g_GrobalFontSizeEdit - 2;
            }
        }

        private void WEditGroupAdder_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded again after an unload, the control listens again, once: the constructor's
            // subscription is never doubled.
            if (null != xGrobal.GetGlobal())
            {
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= OnTextFontChange;
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += OnTextFontChange;
            }
        }

        private void WEditGroupAdder_Unloaded(object sender, RoutedEventArgs e)
        {
            // Taken out of the view, the control stops listening, so the shared events do not
            // keep it alive or keep calling it.
            if (null != xGrobal.GetGlobal())
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= OnTextFontChange;
        }

        private void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            // wParam carries the new font size; the button text is kept 2 points smaller than the
            // field text.
            int iFontSize = (int)e.wParam;
            BN_GroupAdder.FontSize = iFontSize - 2;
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
