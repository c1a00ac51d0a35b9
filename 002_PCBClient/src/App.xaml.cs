/*
 * Sets up the WPF application. The constructor prepares the MvvmLight dispatcher helper and sends
 * both UI-thread and AppDomain-wide unhandled exceptions to one trace logger. At startup the app
 * exits if another process with the same name is running, and otherwise sets the culture name to
 * zh-CN. UpdateCulture later reads the static Culture to bring the matching string dictionary to
 * the front and set the thread cultures, so Culture must be set before it is called.
 */
using GalaSoft.MvvmLight.Threading;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;

namespace PCB_Client
{
    public partial class App : Application
    {
        public static string Culture { get; set; }
        public App()
        {
            // Runs on the UI thread, so later DispatcherHelper calls are marshalled onto this
            // thread's dispatcher.
            DispatcherHelper.Initialize();
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            DispatcherUnhandledException += App_DispatcherUnhandledException;
        }

        /// <summary>
        /// Marks UI-thread exceptions as handled so the app keeps running; HandleException writes
        /// them to the trace.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                HandleException(e.Exception);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// This handler only logs: it cannot mark the exception handled, and an ExceptionObject
        /// that is not an Exception is ignored.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                if (e.ExceptionObject is Exception)
                {
                    Exception ex = e.ExceptionObject as Exception;
                    HandleException(ex);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        void HandleException(Exception ex)
        {
            Trace.WriteLine(ex);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            BanReboot();
            Culture = "zh-CN";
        }

        private void BanReboot()
        {
            Process[] processes = Process.GetProcesses();
            // The count includes this process, so more than one means another copy is already
            // running; the message box is shown before the process exits with code 0.
            int instanceCount = processes.Where((Process p) => p.ProcessName.Equals("PCB_Client")).Count();
            if (instanceCount > 1)
            {
                MessageBox.Show("程序已打开", "", MessageBoxButton.OK, MessageBoxImage.Hand);
                Environment.Exit(0);
            }
        }

        public static void UpdateCulture()
        {
            var dictionaryList = new System.Collections.Generic.List<ResourceDictionary>();
            foreach (ResourceDictionary dictionary in Current.Resources.MergedDictionaries)
            {
                dictionaryList.Add(dictionary);
            }
            string requestedCulture = $"Resources/StringResource.{Culture}.xaml";
            // Matches on the exact relative Source string, so the path must be spelled as in the
            // merged dictionary list; an unknown culture falls back to the en-US file.
            var resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            if (resourceDictionary == null)
            {
                requestedCulture = "Resources/StringResource.en-US.xaml";
                resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            }
            if (resourceDictionary != null)
            {
                // Removing and re-adding moves the dictionary to the end of MergedDictionaries,
                // which WPF searches first, so its strings win over the other language files.
                Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(Culture);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Culture);
        }
    }
}
