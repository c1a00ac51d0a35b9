/*
 * Shows a modal notification window whose icon depends on the notice type, with a Cancel button
 * shown only for questions. The static Check, Error, Info, Warning and Question helpers all pass
 * through Show, which builds the window on the application dispatcher, blocks in ShowDialog and
 * then reads back Result. The OK, Cancel and close buttons set Result before closing the window. A
 * left-button press on the grid arms a drag flag, and the first drag or button release clears it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

namespace PCB_Client
{
    public partial class MessageBoxX : Window
    {
        /// <summary>
        /// Becomes true only when OK is clicked; Cancel, the close button or any other way of
        /// closing leaves it false.
        /// </summary>
        public bool Result { get; private set; }

        public MessageBoxX(EnumNotifyType type, string mes)
        {
            InitializeComponent();

            this.txtMessage.Text = mes;
            // Cancel starts hidden and is made visible again only in the Question case below.
            this.btnCancel.Visibility = System.Windows.Visibility.Collapsed;

            // A type not handled by this switch leaves the icon empty.
            switch (type)
            {
                case EnumNotifyType.Check:
                    // Icon paths are built from the process's current working directory, not the
                    // executable's folder, so the images load only if the Image folder is found
                    // there.
                    this.ficon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\Image\check.png", UriKind.RelativeOrAbsolute));
                    break;
                case EnumNotifyType.Error:
                    this.ficon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\Image\error.png", UriKind.RelativeOrAbsolute));
                    break;
                case EnumNotifyType.Warning:
                    this.ficon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\Image\warning.png", UriKind.RelativeOrAbsolute));
                    break;
                case EnumNotifyType.Info:
                    this.ficon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\Image\information.png", UriKind.RelativeOrAbsolute));
                    break;
                case EnumNotifyType.Question:
                    this.ficon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Directory.GetCurrentDirectory() + @"\Image\question.png", UriKind.RelativeOrAbsolute));
                    this.btnCancel.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Result = true;
            this.Close();
            e.Handled = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = false;
            this.Close();
            e.Handled = true;
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            this.Result = false;
            this.Close();
            e.Handled = true;
        }

        /// <summary>
        /// Armed by a left-button press and cleared on release or after a drag, so moving the mouse
        /// without a fresh press on the grid does not start a drag.
        /// </summary>
        bool _mousedragflg = false;
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && this._mousedragflg == true)
            {
                // DragMove is valid only while the left button is held, which the check above
                // ensures. It returns once the button is released, which the grid may not see.
                DragMove();
                this._mousedragflg = false;
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this._mousedragflg = true;
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this._mousedragflg = false;
        }

        public static void Check(string mes, Window owner = null)
        {
            MessageBoxX.Show(EnumNotifyType.Check, mes, owner);
        }

        public static void Error(string mes, Window owner = null)
        {
            MessageBoxX.Show(EnumNotifyType.Error, mes, owner);
        }

        public static void Info(string mes, Window owner = null)
        {
            MessageBoxX.Show(EnumNotifyType.Info, mes, owner);
        }

        public static void Warning(string mes, Window owner = null)
        {
            MessageBoxX.Show(EnumNotifyType.Warning, mes, owner);
        }

        /// <summary>
        /// Only this helper returns the user's choice: true for OK, and false for Cancel or the
        /// close button.
        /// </summary>
        public static bool Question(string mes, Window owner = null)
        {
            return MessageBoxX.Show(EnumNotifyType.Question, mes, owner);
        }

        private static bool Show(EnumNotifyType type, string mes, Window owner = null)
        {
            // The initial true is replaced by the dialog's Result once ShowDialog returns inside
            // the dispatcher call.
            bool res = true;

            // Invoke runs the lambda synchronously on the UI thread, so the helpers can be called
            // from worker threads and still wait for the user's answer before returning.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MessageBoxX win = new MessageBoxX(type, mes);
                // Without an explicit owner the dialog is owned by the application's main window,
                // which keeps it in front of that window.
                win.Owner = owner ?? Application.Current.MainWindow;
                win.ShowDialog();
                res = win.Result;
            }));

            return res;
        }
    }
}
