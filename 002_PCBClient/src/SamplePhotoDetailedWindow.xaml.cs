/*
 * A window that closes on its button's click and moves with the mouse while the left button, first
 * pressed on its grid, stays down.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCB_Client
{
    public partial class SamplePhotoDetailedWindow : System.Windows.Window
    {
        #region ウィンドウをマウスドラッグで移動できる
        /// <summary>
        /// Set on a left press over the grid and cleared on release, so a move drags only if the
        /// press began there.
        /// </summary>
        bool _mousedragflg;

        public SamplePhotoDetailedWindow()
        {
            InitializeComponent();
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
            e.Handled = true;
        }

        private void Grid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // DragMove throws unless the left button is down, hence that check alongside the flag.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && _mousedragflg)
            {
                DragMove();
            }
        }
        private void Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _mousedragflg = true;
        }
        private void Grid_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _mousedragflg = false;
        }
        #endregion
    }
}
