/*
 * Resizes the main window in two steps and then centers it in the screen work area. AnimateSize
 * builds a 100 ms DoubleAnimation for the width and another for the height, and hands both to
 * ChangeWidth. The width storyboard's Completed handler starts the height storyboard through
 * ChangeHeight. That storyboard's Completed handler, Sb_Completed, then centers the window.
 * Because each step starts from a Completed event, AnimateSize returns before any resizing is
 * finished.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Operations
{
    internal static class GraphicOps
    {
        internal static void AnimateSize(double newHeight, double newWidth)
        {
            const int period = 100;
            // The current size is cast to int before it becomes the start value, so a width of
            // 800.6 starts the animation at 800.
            var currentHeight = (int)App.Current.MainWindow.Height;
            var currentWidth = (int)App.Current.MainWindow.Width;
            var width = new DoubleAnimation(currentWidth, newWidth, new Duration(new TimeSpan(0, 0, 0, 0, period)));
            var height = new DoubleAnimation(currentHeight, newHeight, new Duration(new TimeSpan(0, 0, 0, 0, period)));

            // Only the width storyboard starts here; the height animation travels along with it
            // and starts later.
            ChangeWidth(width, height, period);
        }

        private static void ChangeWidth(DoubleAnimation width, DoubleAnimation height, int period)
        {
            var sb = new Storyboard { Duration = new Duration(new TimeSpan(0, 0, 0, 0, period)) };
            Storyboard.SetTarget(width, Application.Current.MainWindow);
            Storyboard.SetTargetProperty(width, new PropertyPath(FrameworkElement.WidthProperty));
            sb.Children.Add(width);
            // The lambda captures the height animation and the period, so the height storyboard
            // begins only after the width storyboard has completed.
            sb.Completed += (sender, e) => WidthStoryBoard_Completed(sender, e, height, period);
            sb.Begin();
        }

        private static void ChangeHeight(DoubleAnimation height, int period)
        {
            var sb = new Storyboard { Duration = new Duration(new TimeSpan(0, 0, 0, 0, period)) };
            Storyboard.SetTarget(height, Application.Current.MainWindow);
            Storyboard.SetTargetProperty(height, new PropertyPath(FrameworkElement.HeightProperty));
            sb.Children.Add(height);
            // The centering step runs only after the height has reached its final value, so it
            // uses the window's finished size.
            sb.Completed += (sender, e) => Sb_Completed(sender, e);
            sb.Begin();
        }

        private static void WidthStoryBoard_Completed(object sender, EventArgs e, DoubleAnimation height,
            int period)
        {
            ChangeHeight(height, period);
        }

        private static void Sb_Completed(object sender, EventArgs e)
        {
            var nwidth = App.Current.MainWindow.Width;
            var nheight = App.Current.MainWindow.Height;
            // Example: a work area 1920 wide starting at Left 0 and a window 1000 wide give Left =
            // (1920 - 1000) / 2 + 0 = 460.
            App.Current.MainWindow.Left = ((SystemParameters.WorkArea.Width - nwidth) / 2) +
                                          SystemParameters.WorkArea.Left;
            App.Current.MainWindow.Top = ((SystemParameters.WorkArea.Height - nheight) / 2) +
                                         SystemParameters.WorkArea.Top;
        }
    }
}
