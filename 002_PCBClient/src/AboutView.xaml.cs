/*
 * Fills the About page's version label from the device after the control loads. On load, the
 * ConfigurationViewModel DataContext is passed to a BackgroundWorker. Its DoWork asks the device
 * to fill the shared info field and reports whether that worked. The completion handler then shows
 * the application version from info, or clears the label if the call failed or threw.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.ComponentModel;

namespace PCB_Client
{
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
            Loaded += AboutView_Loaded;
        }

        /// <summary>
        /// Written by GetWholeParam on the worker thread and read only in the completion handler,
        /// which runs after DoWork has returned.
        /// </summary>
        private WHOLEPARAM info = new WHOLEPARAM();

        private void AboutView_Loaded(object sender, RoutedEventArgs e)
        {
            ConfigurationViewModel model = this.DataContext as ConfigurationViewModel;

            // Without a ConfigurationViewModel there is no device to query, so the label is left
            // unchanged.
            if (model == null)
                return;

            BackgroundWorker backgroundWorker = new BackgroundWorker()
            {
                WorkerReportsProgress = false, //是否通报进度
                WorkerSupportsCancellation = false, //是否支持撤消
            };
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            //传配置类到
            backgroundWorker.RunWorkerAsync(model);
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ConfigurationViewModel model = (ConfigurationViewModel)e.Argument;
            bool reslut = false;
            if (model.Device.GetWholeParam(ref info))
            {
                reslut = true;
            }
            e.Result = reslut;
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool success = true;
            // An exception thrown in DoWork arrives here as e.Error, and reading e.Result in that
            // case would rethrow it, so the branch avoids it.
            if (e.Error != null)
            {
                success = false;
            }
            else
            {
                success = (bool)e.Result;
            }
            if (success)
            {
                VersionLabel.Text = info.m_version.pStrAPPVer;
            }
            else
            {
                VersionLabel.Text = "";
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.vendor.example/");
        }
    }
}
