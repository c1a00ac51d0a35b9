/*
 * Full-screen window for an upgrade step: both constructors size it to the desktop work area at
 * the top-left. One shows a text label; the other stores server address, port and file name. Show
 * builds the second kind on the UI thread through Dispatcher.Invoke, shows it modally with the
 * main window as default owner, blocks until it closes and returns its Result.
 */
using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Windows;

namespace PCB_Client
{
	public partial class UpgradeWindow : Window
	{
		public bool Result { get; set; }
		public int Type { get; set; }

		private string _serverip = string.Empty;
		/// <summary>
		/// The default of 3000 remains only with the label-only constructor, since the other one
		/// overwrites it.
		/// </summary>
		private ushort _port = 3000;

		private string _filename = string.Empty;

		public UpgradeWindow(string txt)
		{
			InitializeComponent();
			this.label.Content = txt;
			var workArea = SystemParameters.WorkArea;
			this.Left = 0;
			this.Top = 0;
			this.Width = workArea.Width;
			this.Height = workArea.Height;
		}

		public UpgradeWindow(string ip, ushort port, string filename)
		{
			InitializeComponent();
			this._serverip = ip;
			this._port = port;
			this._filename = filename;

			var workArea = SystemParameters.WorkArea;
			this.Left = 0;
			this.Top = 0;
			this.Width = workArea.Width;
			this.Height = workArea.Height;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
		}

		public static bool Show(string serverip, ushort port, string filename, Window owner = null)
		{
			bool res = true;
			Application.Current.Dispatcher.Invoke(new Action(()
			 => {
				 var win = new UpgradeWindow( serverip,  port,  filename);
				 win.Owner = owner ?? Application.Current.MainWindow;
				 win.ShowDialog();
				 res = win.Result;
			 }));
			return res;
		}
	}
}
