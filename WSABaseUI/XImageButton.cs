using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WSABaseUI
{
    /// <summary>
    /// A button that shows an image. The art is missing, so the image is a blank placeholder; a
    /// Content set by its user replaces it. It takes no focus, so a click leaves the focus where
    /// it was.
    /// </summary>
    public class XImageButton : Button
    {
        private static BitmapSource s_BlankImage = null;

        public XImageButton()
        {
            if (s_BlankImage == null)
            {
                s_BlankImage = BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgra32, null, new byte[16 * 16 * 4], 16 * 4);
                s_BlankImage.Freeze();
            }
            Focusable = false;
            HorizontalAlignment = HorizontalAlignment.Right;
            Content = new Image { Source = s_BlankImage, Width = 16, Height = 16 };
        }
    }
}
