using System;
using System.Windows;
using System.Windows.Controls;

using WSAEdit;
using WSBKernel;
using WSBSystem;

namespace WSAEditApp
{
    /// <summary>
    /// The shortest program that sets the edit view going, as the main program would: the system
    /// with an English product, a project in the folder given (the current folder when none), two
    /// categories, and one window with the edit view's parts, the commands that reach them and the
    /// general option of the name order.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string strFolder = args.Length > 0 ? args[0] : Environment.CurrentDirectory;
            Application app = new Application();
            // The system is made on the running UI thread, so it raises card changes through its
            // queue.
            app.Startup += (sender, e) =>
            {
                WSSystem aSystem = new WSSystem(new WSProduct(WRECOG_CharSet.RECOG_CHARSET_ENG, true));
                aSystem.OpenProject(strFolder);
                aSystem.GetCurrProject().AddCategory("Business");
                aSystem.GetCurrProject().AddCategory("Private");
                aSystem.GetGlobalObj().CardCollection.SetCurrentCategory(aSystem.GetCurrProject().Categories[0]);
                app.MainWindow = CreateMainWindow(aSystem);
                app.MainWindow.Show();
            };
            app.Run();
        }

        private static Window CreateMainWindow(WSSystem aSystem)
        {
            Menu aMenu = new Menu();
            MenuItem aCardMenu = new MenuItem { Header = "_Card" };
            aCardMenu.Items.Add(CommandItem("_New", EditCmd.NEW));
            aCardMenu.Items.Add(CommandItem("_Copy", EditCmd.COPY));
            aCardMenu.Items.Add(CommandItem("_Edit", EditCmd.EDIT));
            aMenu.Items.Add(aCardMenu);

            MenuItem aCategoryMenu = new MenuItem { Header = "C_ategory" };
            foreach (WSCategory aCategory in aSystem.GetCurrProject().Categories)
            {
                MenuItem aItem = new MenuItem { Header = aCategory.Name };
                aItem.Click += (sender, e) => aSystem.GetGlobalObj().CardCollection.SetCurrentCategory(aCategory);
                aCategoryMenu.Items.Add(aItem);
            }
            aMenu.Items.Add(aCategoryMenu);

            MenuItem aOptionMenu = new MenuItem { Header = "_Options" };
            MenuItem aNameOrderItem = new MenuItem { Header = "_Family name first", IsCheckable = true, IsChecked = aSystem.GetProduct().IsFamilyNameFirst };
            aNameOrderItem.Click += (sender, e) => aSystem.GetProduct().IsFamilyNameFirst = aNameOrderItem.IsChecked;
            aOptionMenu.Items.Add(aNameOrderItem);
            aMenu.Items.Add(aOptionMenu);

            StackPanel aToolBars = new StackPanel { Orientation = Orientation.Horizontal };
            aToolBars.Children.Add(new WEditToolBar());
            aToolBars.Children.Add(new ImageEdit_ToolBar());

            Grid aViews = new Grid();
            aViews.ColumnDefinitions.Add(new ColumnDefinition());
            aViews.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(400) });
            aViews.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
            AddToColumn(aViews, new ImageEdit(), 0);
            AddToColumn(aViews, new WEditPanel(), 1);
            AddToColumn(aViews, new TagView(), 2);

            DockPanel aRoot = new DockPanel();
            DockPanel.SetDock(aMenu, Dock.Top);
            DockPanel.SetDock(aToolBars, Dock.Top);
            aRoot.Children.Add(aMenu);
            aRoot.Children.Add(aToolBars);
            aRoot.Children.Add(aViews);

            // The host's part: outside edit mode (after Back) the edit view's parts are not usable
            // until Card > Edit enters edit mode again.
            aToolBars.IsEnabled = aViews.IsEnabled = false;
            aSystem.GetEvent().OnViewModeSwitch += (sender, e) => aToolBars.IsEnabled = aViews.IsEnabled = e.CurrentVM == ViewMode.EDIT_MODE;

            Window aWindow = new Window { Title = "WSAEdit", Width = 1100, Height = 750, Content = aRoot };
            // Every part has hooked its events once the window is shown; the program then enters
            // edit mode.
            aWindow.ContentRendered += (sender, e) => aSystem.GetCommand().RunSwitchViewMode(ViewMode.EDIT_MODE, EditCmd.EDIT);
            return aWindow;
        }

        private static MenuItem CommandItem(string strHeader, EditCmd cmd)
        {
            MenuItem aItem = new MenuItem { Header = strHeader };
            aItem.Click += (sender, e) => WSSystem.GetSystem().GetCommand().RunSwitchViewMode(ViewMode.EDIT_MODE, cmd);
            return aItem;
        }

        private static void AddToColumn(Grid aGrid, UIElement aElement, int iColumn)
        {
            Grid.SetColumn(aElement, iColumn);
            aGrid.Children.Add(aElement);
        }
    }
}
