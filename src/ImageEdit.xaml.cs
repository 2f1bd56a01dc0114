using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using WSBKernel;
using WSBSystem;

namespace WSAEdit
{
    /// <summary>
    /// ImageEdit.xaml 的互動邏輯: shows the current card's front or back scan and hands both to
    /// the tip layer, so a focused field can show its piece of the scan.
    /// </summary>
    public partial class ImageEdit : UserControl
    {
        private CARDSIDE m_Side = CARDSIDE.CardFront;

        public ImageEdit()
        {
            InitializeComponent();
        }

        private void ImageEdit_Loaded(object sender, RoutedEventArgs e)
        {
            if (WSSystem.GetSystem() != null)
            {
                WSSystem.GetSystem().GetEvent().OnMsgPassFieldtoImageofEdit += new WSEvent.EventPassInEdit(OnMsgPassFieldtoImageofEdit);
                WSSystem.GetSystem().GetEvent().OnCardSelectedChange += new WSEvent.EventCardSelectedChange(ImageEdit_OnCardSelectedChange);
            }
        }

        private void ImageEdit_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (WSSystem.GetSystem() != null)
            {
                WSSystem.GetSystem().GetEvent().OnMsgPassFieldtoImageofEdit -= new WSEvent.EventPassInEdit(OnMsgPassFieldtoImageofEdit);
                WSSystem.GetSystem().GetEvent().OnCardSelectedChange -= new WSEvent.EventCardSelectedChange(ImageEdit_OnCardSelectedChange);
            }
        }

        /// <summary>
        /// Previous/Next, a tag click and the arrow keys select another card: its scans are shown.
        /// </summary>
        private void ImageEdit_OnCardSelectedChange(object sender, CardSelectChangeEventArgs e)
        {
            LoadCardImage();
        }

        private void OnMsgPassFieldtoImageofEdit(object sender, EditViewEventArgs e)
        {
            if (e.wParam.GetType() == typeof(xGrobal.wParamMem))
            {
                switch ((xGrobal.wParamMem)e.wParam)
                {
                    case xGrobal.wParamMem.Initial:
                    case xGrobal.wParamMem.Recovery:
                    case xGrobal.wParamMem.CollectionChange:
                    case xGrobal.wParamMem.AddData:
                    case xGrobal.wParamMem.CategoryChange:
                        LoadCardImage();
                        break;
                    case xGrobal.wParamMem.SetImageSide:
                        m_Side = (CARDSIDE)e.lParam;
                        ShowSide();
                        break;
                    case xGrobal.wParamMem.BackVM:
                        ImageCard.Source = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Loads both scans of the collection's current card and shows the front.
        /// </summary>
        private void LoadCardImage()
        {
            if (xGrobalCanvasTip.GetxGrobalCanvasTip() != null)
            {
                WSCard aCard = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();
                xGrobalCanvasTip.GetxGrobalCanvasTip().SetSourceImageFront(LoadScan(aCard, WSCard.CardImageType.Front));
                xGrobalCanvasTip.GetxGrobalCanvasTip().SetSourceImageBack(LoadScan(aCard, WSCard.CardImageType.Back));
            }
            m_Side = CARDSIDE.CardFront;
            ShowSide();
        }

        private static TransformedBitmap LoadScan(WSCard aCard, WSCard.CardImageType type)
        {
            string strPath = aCard == null ? null : aCard.GetImagePath(type);
            if (string.IsNullOrEmpty(strPath) || !File.Exists(strPath))
                return null;

            BitmapImage aBitmap = new BitmapImage();
            aBitmap.BeginInit();
            aBitmap.CacheOption = BitmapCacheOption.OnLoad;
            aBitmap.UriSource = new Uri(Path.GetFullPath(strPath));
            aBitmap.EndInit();
            return new TransformedBitmap(aBitmap, Transform.Identity);
        }

        private void ShowSide()
        {
            if (xGrobalCanvasTip.GetxGrobalCanvasTip() != null)
            {
                if (m_Side == CARDSIDE.CardFront)
                    ImageCard.Source = xGrobalCanvasTip.GetxGrobalCanvasTip().GetSourceImageFront();
                else
                    ImageCard.Source = xGrobalCanvasTip.GetxGrobalCanvasTip().GetSourceImageBack();
            }
        }
    }
}
