/*
 * Registers five attached properties of type ImageSource, one per button state, each with the
 * Get/Set pair WPF needs to set it in XAML as ButtonImage.NormalButtonImage and so on. No metadata
 * is given, so each defaults to null and has no change callback; the class only stores the images
 * and does nothing when a button's state changes.
 */
using System.Windows;
using System.Windows.Media;

namespace WSAEdit
{
    //+View Button Image
    public static class ButtonImage
    {
        /// <summary>
        /// The registered name must match the Get and Set method suffix, or XAML cannot find the
        /// accessors.
        /// </summary>
        public static readonly DependencyProperty NormalButtonImageProperty =
            DependencyProperty.RegisterAttached("NormalButtonImage", typeof(ImageSource), typeof(ButtonImage));
        public static readonly DependencyProperty MouseOverButtonImageProperty =
            DependencyProperty.RegisterAttached("MouseOverButtonImage", typeof(ImageSource), typeof(ButtonImage));
        public static readonly DependencyProperty PressedButtonImageProperty =
            DependencyProperty.RegisterAttached("PressedButtonImage", typeof(ImageSource), typeof(ButtonImage));
        public static readonly DependencyProperty DisabledButtonImageProperty =
            DependencyProperty.RegisterAttached("DisabledButtonImage", typeof(ImageSource), typeof(ButtonImage));
        /// <summary>
        /// Same registration as the four above; nothing here ties it to a toggle button's
        /// IsChecked.
        /// </summary>
        public static readonly DependencyProperty CheckedButtonImageProperty =
            DependencyProperty.RegisterAttached("CheckedButtonImage", typeof(ImageSource), typeof(ButtonImage));


        /// <summary>
        /// Returns null when the property is unset on obj; a null obj throws.
        /// </summary>
        public static ImageSource GetNormalButtonImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(NormalButtonImageProperty);
        }

        /// <summary>
        /// Passing null stores null as a local value; it does not clear the property the way
        /// ClearValue would.
        /// </summary>
        public static void SetNormalButtonImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(NormalButtonImageProperty, value);
        }
        public static ImageSource GetMouseOverButtonImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(MouseOverButtonImageProperty);
        }

        public static void SetMouseOverButtonImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(MouseOverButtonImageProperty, value);
        }
        public static ImageSource GetPressedButtonImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(PressedButtonImageProperty);
        }

        public static void SetPressedButtonImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(PressedButtonImageProperty, value);
        }
        public static ImageSource GetDisabledButtonImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(DisabledButtonImageProperty);
        }

        public static void SetDisabledButtonImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(DisabledButtonImageProperty, value);
        }
        public static ImageSource GetCheckedButtonImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(CheckedButtonImageProperty);
        }

        public static void SetCheckedButtonImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(CheckedButtonImageProperty, value);
        }
    }
}
