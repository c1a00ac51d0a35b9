/*
 * Shows a progress window while a retrieval runs, then closes it and reports completion, driven by
 * two Messenger notifications that carry ProgressBarInfo. The show handler stores the new window
 * in _win and the close handler closes that same window, so a show message must come before its
 * close message. Both handlers marshal their work onto the UI thread through DispatcherHelper.
 */
namespace PCB_Client
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Threading;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using GalaSoft.MvvmLight.Messaging;

    /// <summary>
    /// AutoConfigure.xaml 的交互逻辑
    /// </summary>
    public partial class AutoConfigureView : UserControl
    {
        private UpgradeWindow _win;

        public AutoConfigureView()
        {
            InitializeComponent();
            Messenger.Default.Register<ProgressBarInfo>(this, NotificationMsg.ProgressBarShow, OnProgressBarShow);

            Messenger.Default.Register<ProgressBarInfo>(this, NotificationMsg.ProgressBarClose, OnProgressBarClose);
        }

        private void OnProgressBarShow(ProgressBarInfo info)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                _win = new UpgradeWindow(info.Txt) { Owner = Application.Current.MainWindow, Type = 3 };
                _win.Show();
            });
        }

        private void OnProgressBarClose(ProgressBarInfo info)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(delegate
            {
                _win.Close();
                // Only the exact culture string "en-US" gets the English completion text; every
                // other culture gets the Chinese text.
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Check("retrieved", null);
                }
                else
                {
                    MessageBoxX.Check("检索完毕", null);
                }
            });
        }
    }
}
