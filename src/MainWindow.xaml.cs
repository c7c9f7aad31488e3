/*
 * Hosts the app as a navigation window. The constructor loads the XAML, makes the window's own
 * Window style the default for every Window, removes the Backspace gesture from the app-wide
 * BrowseBack command, and then opens EditionMainPage. A left mouse press anywhere on the window
 * drags it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

using GrapeCity.Apps.Tools.SamplesExplorer.Pages;

namespace GrapeCity.Apps.Tools.SamplesExplorer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : NavigationWindow
    {
        #region ---------- constructors ----------

        public MainWindow()
        {
            this.InitializeComponent();

            // Must follow InitializeComponent so that FindResource can see the resources loaded
            // from the XAML.
            Window.StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata()
            {
                DefaultValue = this.FindResource(typeof(Window)),
            });

            //到Edition時，刪除使用BackSpace回上頁的功能，避免搜尋時回上頁
            foreach (InputGesture inputGesture in NavigationCommands.BrowseBack.InputGestures)
            {
                if (inputGesture is KeyGesture keyGesture && keyGesture.DisplayString.Equals("Backspace"))
                {
                    // The gesture collection is static, so this removal affects every navigator in
                    // the app.
                    NavigationCommands.BrowseBack.InputGestures.Remove(inputGesture);
                    // The loop stops right after the removal, because going on with an enumerator
                    // over a changed collection throws.
                    break;
                }
            }

            EditionMainPage editionMainPage = new EditionMainPage();
            this.NavigationService.Navigate(editionMainPage);
        }

        #endregion

        #region ---------- events ----------
        private void NavigationWindow_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                try
                {
                    // DragMove throws when the left button is no longer down, for example after a
                    // very short click, and the empty catch ignores that.
                    this.DragMove();
                }
                catch { }
            }

        }
        #endregion
    }
}
