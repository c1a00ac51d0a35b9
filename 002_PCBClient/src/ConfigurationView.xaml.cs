namespace PCB_Client
{
    using DoubleThumbSlider;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Threading;
    using System.Windows.Controls;

    /// <summary>
    /// ConfigurationView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigurationView : UserControl
    {
        /// <summary>
        /// The layout hosts the configuration views in tabs, so this only loads the XAML.
        /// </summary>
        public ConfigurationView()
        {
            InitializeComponent();
        }
    }
}
