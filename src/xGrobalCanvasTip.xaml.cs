/*
 * Holds state that the tip layer shares: an instance is registered with SetxGrobalCanvasTip and
 * fetched with GetxGrobalCanvasTip. It keeps two points for the scrolled group and the front and
 * back scan images. Setters replace the values and getters return them, so a reader sees whatever
 * was set last.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WSAEdit
{
    /// <summary>
    /// The tip layer over the field panel: shows the piece of the scan under the focused field.
    /// It keeps where the scrolled group sits and the front and back scans that ImageEdit hands it.
    /// </summary>
    public partial class xGrobalCanvasTip : UserControl
    {
        /// <summary>
        /// The registered instance. It is null until SetxGrobalCanvasTip is called, and a later
        /// call replaces it.
        /// </summary>
        private static xGrobalCanvasTip g_CanvasTip = null;

        private Point m_ptScrollGroupRelateToScreen = new Point(0, 0);
        private Point m_ptScrollGroupOffset = new Point(0, 0);
        private ImageSource m_SourceImageFront = null;
        private ImageSource m_SourceImageBack = null;

        public xGrobalCanvasTip()
        {
            InitializeComponent();
        }

        public static void SetxGrobalCanvasTip(ref xGrobalCanvasTip rCanvasTip)
        {
            g_CanvasTip = rCanvasTip;
        }

        public static xGrobalCanvasTip GetxGrobalCanvasTip()
        {
            return g_CanvasTip;
        }

        #region Scroll position
        /// <summary>
        /// Point is a struct, so a copy taken from a getter cannot change the point held here.
        /// </summary>
        public void SetScrollGroupRelateToScreen(double dX, double dY)
        {
            m_ptScrollGroupRelateToScreen = new Point(dX, dY);
        }

        public Point GetScrollGroupRelateToScreen()
        {
            return m_ptScrollGroupRelateToScreen;
        }

        public void SetScrollGroupOffset(double dX, double dY)
        {
            m_ptScrollGroupOffset = new Point(dX, dY);
        }

        public Point GetScrollGroupOffset()
        {
            return m_ptScrollGroupOffset;
        }
        #endregion

        #region Scans
        public void SetSourceImageFront(ImageSource rImage)
        {
            m_SourceImageFront = rImage;
        }

        public ImageSource GetSourceImageFront()
        {
            return m_SourceImageFront;
        }

        public void SetSourceImageBack(ImageSource rImage)
        {
            m_SourceImageBack = rImage;
        }

        public ImageSource GetSourceImageBack()
        {
            return m_SourceImageBack;
        }
        #endregion
    }
}
