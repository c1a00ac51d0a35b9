/*
 * Code-behind for a view that only loads its XAML content and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCB_Client
{
    /// <summary>
    /// LinkedView.xaml 的交互逻辑
    /// </summary>
    public partial class LinkedView : UserControl
    {
        public LinkedView()
        {
            InitializeComponent();
        }
    }
}
