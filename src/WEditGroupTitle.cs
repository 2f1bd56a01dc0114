using System.Windows;
using System.Windows.Controls;

namespace WSAEdit
{
    /// <summary>
    /// The title label of a section or group.
    /// </summary>
    public class WEditGroupTitle : Label
    {
        public WEditGroupTitle()
        {
            FontWeight = FontWeights.Bold;
            Focusable = false;
        }
    }
}
