// Stand-in for the maker's WindowUCLibrary, which can't be had: the connection screen with the
// members MainWindow uses. Its content binds to the DataMain it gets as DataContext.
using System;
using System.Windows;
using System.Windows.Controls;

namespace WindowUCLibrary
{
    public partial class UC_ConnectionSelector : UserControl
    {
        public UC_ConnectionSelector()
        {
            InitializeComponent();
        }

        public event EventHandler ConnectClick;

        public event SelectionChangedEventHandler OnTargetDeviceSelected;

        /// <summary>The selected tab, in CommunicationChannels order.</summary>
        public int TabSelectedIndex
        {
            get => ChannelTabs.SelectedIndex;
            set => ChannelTabs.SelectedIndex = value;
        }

        private void Connect_Click(object sender, RoutedEventArgs e)
        {
            ConnectClick?.Invoke(this, EventArgs.Empty);
        }

        private void Target_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnTargetDeviceSelected?.Invoke(this, e);
        }
    }
}
