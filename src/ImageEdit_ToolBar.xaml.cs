using System.Windows;
using System.Windows.Controls;

using WSBSystem;

namespace WSAEdit
{
    /// <summary>
    /// ImageEdit_ToolBar.xaml 的互動邏輯
    /// </summary>
    public partial class ImageEdit_ToolBar : UserControl
    {
        private MLG_WEDIT m_Mlg = new MLG_WEDIT();

        public ImageEdit_ToolBar()
        {
            InitializeComponent();
        }

        public MLG_WEDIT Text
        {
            get { return m_Mlg; }
        }

        /// <summary>
        /// 重新辨識: the field panel is told at the start (the toolbar locks) and at the end (the
        /// toolbar unlocks and the panel rebuilds from the edited card).
        /// </summary>
        private void BN_RecognizeAgain_Click(object sender, RoutedEventArgs e)
        {
            // The card being edited is the collection's current card; an empty category has none,
            // although the last clone stays in m_currentCardTemp.
            if (WSSystem.GetSystem() != null && xGrobal.GetGlobal() != null && xGrobal.GetGlobal().m_currentCardTemp != null
                && WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() != null)
            {
                WSSystem.GetSystem().GetEvent().NotifyPassEventImageToFieldofEdit(this, xGrobal.wParamMem.RecognitionAgain, xGrobal.lParamMem.Start);
                WSBRecog.WSRecogEngine.RecognizeCard(xGrobal.GetGlobal().m_currentCardTemp, WSSystem.GetSystem().GetProduct().GetDefaultKernelCharset());
                WSSystem.GetSystem().GetEvent().NotifyPassEventImageToFieldofEdit(this, xGrobal.wParamMem.RecognitionAgain, xGrobal.lParamMem.End);
            }
        }
    }
}
