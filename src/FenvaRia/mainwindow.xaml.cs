/*
 * Code-behind for the main window. It binds the window to the shared DataMain from ProgMain,
 * starts or stops device detection on the chosen connection tab, asks for confirmation before
 * closing while the plugin state is invalid, and drives the recovery tools. Each recovery handler
 * disables its button, runs a RecoveryHelper call on a thread-pool task with the SNMPV3 connection
 * parameters, shows the outcome in a label and enables the button again. The constructor reads
 * MainData and its visibility flags, so ProgMain.Inic must run first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;
using System.Deployment.Application;
using System.Windows.Threading;
using System.ComponentModel;
using IXVEFENCommunicationInterfaces;
using IXVEFENCommunicationInterfaces.SNMPChannel;
using WindowUCLibrary;

namespace FenvaRia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private DataMain _dm;

        public MainWindow()
        {
            InitializeComponent();
            // All XAML bindings resolve against this shared DataMain, so the window shows the
            // state that ProgMain.Inic filled in.
            _dm = ProgMain.MainData;
            DataContext = _dm;
            GetVersion();
            // Either the recovery switch or the IP-restore switch marks the window as factory
            // mode.
            if (_dm.DataVisual.RecoveryMode == Visibility.Visible || _dm.DataVisual.ForceIp == Visibility.Visible)
            {
                WarningFactoryMode();
            }
        }

        private void GetVersion()
        {
            String version = null;

            try
            {
                version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch (InvalidDeploymentException)
            {
                version = " not detected";
            }

            this.Title = String.Format("IXVEFEN Device Control V{0}", version);
        }

        void WarningFactoryMode()
        {
            MainBorder.BorderBrush = Brushes.Red;
            FactoryLabel.Visibility = Visibility.Visible;
        }

        private void Connect_Click(object sender, EventArgs e)
        {
            // Moving focus away from an edited text box lets WPF's default lost-focus binding
            // update run before the parameters are read.
            StPanel.Focus();
            // The selected tab index is cast straight to CommunicationChannels, so the tab order
            // must match the enum order.
            int tabIndex = (sender as UC_ConnectionSelector).TabSelectedIndex;

            if (Debugger.IsAttached) //Just for debug
            {
                // Only when a debugger is attached, each selected parameter value is appended to
                // DebugLog on its own line.
                var parameters = _dm.GetSelectedConnectionParameters((CommunicationChannels)tabIndex);
                foreach (var p in parameters.Values)
                {
                    _dm.DataVisual.DebugLog += p + Environment.NewLine;
                }
            }
            _dm.StartDetect((CommunicationChannels)tabIndex); //Connect or Disconnect

        }
        protected override void OnClosing(CancelEventArgs e)
        {
            // PluginStateValid reports its problems through errors. When it returns true, the
            // window closes without a prompt.
            if (_dm != null && !_dm.PluginStateValid(out var errors))
            {

                MessageBoxResult result = MessageBoxResult.Yes;
                // Hungarian gets Hungarian text, as in ProgMain; any other language gets English.
                String warningtext = _dm.DataVisual.SelectedLanguage == (int)IXVEFENPluginInterfaces.Language.Hungarian ? "Figyelmeztetés" : "Warning";

                String message = "";

                foreach (var error in errors )
                {
                    // Only the second item of each error is shown, each followed by a blank line,
                    // and the question goes last.
                    message += error.Item2 + Environment.NewLine + Environment.NewLine;
                }

                message += _dm.DataVisual.SelectedLanguage == (int)IXVEFENPluginInterfaces.Language.Hungarian ? " Biztos ki akar lépni?" : " Are you sure you want to quit?"; 
                result = MessageBox.Show(message, warningtext, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                // Any answer other than Yes cancels the close.
                if (result != MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                }
            }
            base.OnClosing(e);
        }


        private async void GetRecovery_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            // The button stays disabled until the read finishes, so the operation cannot be
            // started twice at once.
            SetRecBox.Text = await GetRecoveryData();
            (sender as Button).IsEnabled = true;
        }

        private async void SetRecovery_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            stateLabel.Content = "In progress...";
            string recoveryarray = SetRecBox.Text;

            bool succ = await SetRecoveryData(recoveryarray);

            stateLabel.Content = succ ? "SUCCESS" : "FAIL";
            (sender as Button).IsEnabled = true;
        }

        private async Task<string> GetRecoveryData()
        {
            string rec = string.Empty;
            // The helper runs on a thread-pool thread so the window stays responsive; rec is
            // written inside the lambda and read after the await.
            await Task.Run(() =>
            {
                // SNMPV3 parameters are used whatever tab is selected, here and in the other
                // recovery helpers.
                var rawdata = _dm.GetSelectedConnectionParameters(CommunicationChannels.SNMPV3);
                rec = RecoveryHelper.GetRecoveryArray(rawdata);
                // A null or empty result is shown as No Data.
                if (string.IsNullOrEmpty(rec))
                {
                    rec = "No Data";
                }

            });

            return rec;

        }

        private async Task<bool> SetRecoveryData(string recoveryarraydata)
        {
            bool success = false;
            await Task.Run(() =>
            {
                var rawdata = _dm.GetSelectedConnectionParameters(CommunicationChannels.SNMPV3);
                // The text box content is passed exactly as typed, and the helper's flag becomes
                // the result.
                success = RecoveryHelper.SetRecoveryArray(rawdata, recoveryarraydata);
            });

            return success;
        }

        private void CopyClicpBoard_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(SetRecBox.Text);
        }

        private void Main_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape goes through UserExit, which saves settings and stops work only if the
                // current plugin is running.
                ProgMain.UserExit();
            }
        }

        private async void AutoRecovery_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            stateLabel.Content = "In progress...";
            string devicetype = devTypeBox.Text;
            string deviceserial = devSerialBox.Text;

            bool succ = await AutoRecovery(devicetype, deviceserial);

            stateLabel.Content = succ ? "SUCCESS" : "FAIL";
            (sender as Button).IsEnabled = true;
        }

        private async Task<bool> AutoRecoverIp(string newIp, string newgateway)
        {
            bool success = false;
            await Task.Run(() =>
            {
                var rawdata = _dm.GetSelectedConnectionParameters(CommunicationChannels.SNMPV3);
                success = RecoveryHelper.PerformIpRecovery(rawdata, newIp, newgateway, 100);

            });

            return success;

        }

        private async Task<bool> AutoRecovery(string deviceType, string deviceSerial)
        {
            bool success = false;
            await Task.Run(() =>
            {
                var rawdata = _dm.GetSelectedConnectionParameters(CommunicationChannels.SNMPV3);
                // Device type and serial come straight from the text boxes, without checking.
                success = RecoveryHelper.PerformRecovery(rawdata, deviceType, deviceSerial);

            });

            return success;
        }

        private void UC_ConnectionSelector_OnTargetDeviceSelected(object sender, SelectionChangedEventArgs e)
        {
        }

        private async void AutoIpRecoveryClick(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            // This handler reports in ipSetStateLabel, separate from the stateLabel used by the
            // other recovery buttons.
            ipSetStateLabel.Content = "Force set in progress...";
            string newip = newIpBox.Text;
            string newgateway = newGatewayBox.Text;

            bool succ = await AutoRecoverIp(newip, newgateway);

            ipSetStateLabel.Content = succ ? "SUCCESS" : "FAIL";
            (sender as Button).IsEnabled = true;

        }
    }
}
