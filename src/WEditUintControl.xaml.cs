/*
 * Edits one card field through a label, a text box and a category combo. SetCurrentField binds the
 * field and fills all three parts. After that, each text change is written straight into that
 * field object, and a key-up or a closed drop-down marks the card as modified through the shared
 * global. Focusing the text box crops the card image to the field's rectangle and shows it in the
 * shared canvas tip just below the box; losing focus hides the tip.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;

using WSBKernel;

namespace WSAEdit
{
    /// <summary>
    /// WEditUintControl.xaml 的互動邏輯
    /// </summary>
    public partial class WEditUintControl : UserControl
    {
        /// <summary>
        /// The bound field stays null until SetCurrentField is called, and the text handler and the
        /// tip do nothing while it is null.
        /// </summary>
        private WSField m_wsf = null;
        // m_CurrentSharGroup 根據 Parent 來設定
        private SHARE_GROUP m_CurrentSharGroup = SHARE_GROUP.UNKNOW;

        public WEditUintControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Applies the current global edit size at once, so a row created after a font change still
        /// matches the others.
        /// </summary>
        private void WEditUintControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (null != xGrobal.GetGlobal())
            {
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange += OnTextFontChange;
                this.SetFontSize(xGrobal.GetGlobal().g_GrobalFontSizeEdit);
            }
        }

        private void WEditUintControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (null != xGrobal.GetGlobal())
                xGrobal.GetGlobal().GetEvent().OnMsgPassTextFontChange -= OnTextFontChange;
        }

        private void OnTextFontChange(object sender, EditViewInnerPassingEventArgs e)
        {
            // The event's wParam carries the new point size, which is applied to the label, text
            // box and combo.
            int iFontSize = (int)e.wParam;
            this.SetFontSize(iFontSize);
        }

        private void SetFontSize(int iFontSize)
        {
            this.theLabel.FontSize = iFontSize;
            this.theText.FontSize = iFontSize;
            this.theCombo.FontSize = iFontSize;
        }

        public void SetCurrentFontSize(int iFontSize)
        {
            // Unlike SetFontSize, this resizes only the label and leaves the text box and combo as
            // they are.
            this.theLabel.FontSize = iFontSize;
        }

        public void SetCurrentShareGroup(SHARE_GROUP SharGroup)
        {
            m_CurrentSharGroup = SharGroup;
        }

        public void SetCurrentField(ref WSField wsf)
        {
            // The reference is kept, so later edits in the text box change the same field object
            // the caller holds, such as an entry of the card's list.
            m_wsf = wsf;
            if (m_wsf != null)
            {
                this.theText.Text = m_wsf.ToString();
                this.theLabel.Content = WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(m_wsf.GetCateID()).ToString();
                // The combo is matched by the category's display name. A name that is not among
                // the items makes IndexOf return -1, which leaves no item selected.
                this.theCombo.SelectedIndex = this.theCombo.Items.IndexOf(WSBSystem.WSSystem.GetSystem().GetDisplayCard().CateName(m_wsf.GetCateID()).ToString());
            }
        }

        private void On_TextChanged(object sender, RoutedEventArgs e)
        {
            if (m_wsf != null)
            {
                // The field is written on every text change, not only on commit, so it always
                // holds what the box shows.
                m_wsf.SetValue(this.theText.Text);
            }
            
        }

        private void theText_KeyUp(object sender, KeyEventArgs e)
        {
            xGrobal.GetGlobal().EnableModify(true);
        }

        private void theCombo_DropDownClosed(object sender, EventArgs e)
        {
            xGrobal.GetGlobal().EnableModify(true);
        }

        private void theText_LostFocus(object sender, EventArgs e)
        {
            xGrobalCanvasTip.GetxGrobalCanvasTip().CanvasTip.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void theText_GotFocus(object sender, EventArgs e)
        {
            SetCanvasTip();
        }
        

        /// <summary>
        /// Returns -1 when the card image for the field's side is missing. It returns 0 otherwise,
        /// including when the field, its bin info or its rectangle is null and no tip is shown.
        /// </summary>
        private int SetCanvasTip()
        {
            if (this.m_wsf != null)
            {
                if (this.m_wsf.GetBinInfo() != null)
                {
                     WSRect WRect = this.m_wsf.GetBinInfo().Rectangle;
                     if (WRect != null)
                     {
                         // The side is announced before the image is read, so listeners can switch
                         // the edit view to the front or back first.
                         WSBSystem.WSSystem.GetSystem().GetEvent().NotifyPassEventFieldToImageofEdit(this, xGrobal.wParamMem.SetImageSide, this.m_wsf.GetBinInfo().Side);
                         
                         if (this.m_wsf.GetBinInfo().Side == CARDSIDE.CardFront)
                         {
                             if (xGrobalCanvasTip.GetxGrobalCanvasTip().GetSourceImageFront() != null)
                                 xGrobalCanvasTip.GetxGrobalCanvasTip().ImageTip.Source = xGrobalCanvasTip.GetxGrobalCanvasTip().GetSourceImageFront();
                             else
                                 return -1;
                         }
                         else
                         {
                             if (xGrobalCanvasTip.GetxGrobalCanvasTip().GetSourceImageBack() != null)
                                 xGrobalCanvasTip.GetxGrobalCanvasTip().ImageTip.Source = xGrobalCanvasTip.GetxGrobalCanvasTip().GetSourceImageBack();
                             else
                                 return -1;
                         }

                         if (xGrobalCanvasTip.GetxGrobalCanvasTip().ImageTip.Source != null)
                         {
                             xGrobalCanvasTip.GetxGrobalCanvasTip().CanvasTip.Visibility = System.Windows.Visibility.Visible;
                         
                             int x = this.m_wsf.GetBinInfo().Rectangle.left;
                             int y = this.m_wsf.GetBinInfo().Rectangle.top;
                             int width = this.m_wsf.GetBinInfo().Rectangle.right - this.m_wsf.GetBinInfo().Rectangle.left;
                             int height = this.m_wsf.GetBinInfo().Rectangle.bottom - this.m_wsf.GetBinInfo().Rectangle.top;
                             // The crop uses the field's rectangle, with size taken from its
                             // edges: left 10, top 20, right 110, bottom 50 gives Int32Rect(10,
                             // 20, 100, 30). The tip's source must be a TransformedBitmap for this
                             // cast to succeed.
                             CroppedBitmap bitmapCrop = new System.Windows.Media.Imaging.CroppedBitmap((System.Windows.Media.Imaging.TransformedBitmap)xGrobalCanvasTip.GetxGrobalCanvasTip().ImageTip.Source, new System.Windows.Int32Rect(x, y, width, height));
                             xGrobalCanvasTip.GetxGrobalCanvasTip().ImageTip.Source = bitmapCrop;

                             if (this.theText.IsVisible)
                             {
                                 // Negating PointFromScreen of the screen origin gives the box's
                                 // screen position. Removing the scroll group's screen position
                                 // and adding its offset makes it relative to the content, and the
                                 // box height places the tip below. Unscaled, a box at (300, 400),
                                 // a group at (100, 150), offset (0, 50) and height 24 give (200,
                                 // 324).
                                 System.Windows.Point pt = this.theText.PointFromScreen(new System.Windows.Point(0, 0));
                                 pt.X = -pt.X - xGrobalCanvasTip.GetxGrobalCanvasTip().GetScrollGroupRelateToScreen().X + xGrobalCanvasTip.GetxGrobalCanvasTip().GetScrollGroupOffset().X;
                                 pt.Y = -pt.Y - xGrobalCanvasTip.GetxGrobalCanvasTip().GetScrollGroupRelateToScreen().Y + xGrobalCanvasTip.GetxGrobalCanvasTip().GetScrollGroupOffset().Y + this.theText.ActualHeight;

                                 xGrobalCanvasTip.GetxGrobalCanvasTip().CanvasTip.Margin = new Thickness(pt.X, pt.Y, 0, 0);
                             }
                         }
                     }
                }
            }

            return 0;
        }
    }
}
