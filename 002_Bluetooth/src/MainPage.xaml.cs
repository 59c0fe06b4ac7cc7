/*
 * Drives a test page that switches the wireless radio into DUT mode through a native COM object,
 * which it takes from application resources when the page is built. Turning the toggle on shows a
 * progress bar, disables the toggle and runs Startbt on a BackgroundWorker. The completed handler
 * then hides the bar, re-enables the toggle and sets it to btinterfaceup, the flag the worker
 * thread wrote. Turning the toggle off, or pressing Back, calls BTStop. Opening the page keeps the
 * device from going idle, and leaving it allows idle again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Runtime.InteropServices;
using System.Windows.Navigation;
using System.ComponentModel;

namespace Bluetooth
{
    public partial class MainPage : PhoneApplicationPage
    {
        public const uint S_OK = 0x00000000; // Operation successful
        /// <summary>
        /// Stays null when InitializeCom fails, so every later call through it throws
        /// NullReferenceException, which the surrounding catch blocks absorb.
        /// </summary>
        IBluetoothInterface ibth;
        BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Written on the worker thread by Startbt and read on the UI thread in the completed
        /// handler.
        /// </summary>
        bool btinterfaceup;
        /// <summary>
        /// One instance, added to ContentPanel while work runs and removed when it finishes.
        /// </summary>
        ProgressBar bar = new ProgressBar();

        public MainPage()
        {
            InitializeComponent();
            InitializeCom();

            // Thread
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompleted);
            btinterfaceup = false;
            // Make MAC Address Hidden
            MACAddressPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Start BT Interface before testing 
        /// </summary>
        public void Startbt()
        {
            try{
                int hresult = 0;
                // BTStart within same thread of bluetooth app might cause a deadlock
                ibth.BTStart();
                // Only an out value of exactly S_OK (0) marks the interface as up; any other code
                // leaves the toggle off after completion.
                ibth.BTEnableDUTMode(out hresult);
                if (hresult == S_OK)
                {
                    btinterfaceup = true;
                }
                else
                {
                    btinterfaceup = false;
                }
            }
            catch(COMException ex)
            {
                Console.Write(ex.Message);
                btinterfaceup = false;
            }
            catch(UnauthorizedAccessException ex)
            {
                Console.Write(ex.Message);
                btinterfaceup = false;
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                btinterfaceup = false;
            }
        }

        /// Start progess bar
        public void StartProgressBar()
        {
            try
            {
                bar.IsIndeterminate = true;
                // Called only when the worker is idle, so the single bar instance is not added a
                // second time.
                ContentPanel.Children.Add(bar);
            }
            catch (UnauthorizedAccessException ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// stop progress bar
        /// </summary>
        public void StopProgressBar()
        {
            try
            {
                bar.IsIndeterminate = false;
                ContentPanel.Children.Remove(bar);
            }
            catch (UnauthorizedAccessException ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Stop BT when leaving the page
        /// </summary>
        /// <param name="e"></param>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Disabled first so the toggle cannot start new work while the radio is being
                // stopped.
                Bluetooth_onoff.IsEnabled = false;                
                ibth.BTStop();
                // Skipped when BTStop throws; the exception is only logged and e.Cancel is left
                // untouched.
                base.OnBackKeyPress(e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// ODDT Initialialize
        /// </summary>
        void InitializeCom()
        {
            try
            {
                // Unboxing cast, so the stored status must be a boxed uint; anything else throws
                // and the catch shows the message.
                uint ODDTComStatus = (uint)(Application.Current.Resources["OddtComStatus"]);
                if (ODDTComStatus != S_OK)
                {
                    throw new Exception(string.Format("can't load com dll: {0}",ODDTComStatus));
                }
                else
                {
                    ibth = (IBluetoothInterface)Application.Current.Resources["OddtCom"];
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        // Thread
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // Cancellation is checked only once, before Startbt, so a cancel raised during BTStart
            // or BTEnableDUTMode does not interrupt it.
            if(worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            Startbt();
        }

        /// <summary>
        /// Runs on the thread that started the worker, which here is the UI thread, so it can touch
        /// the controls.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompleted(
            object sender, RunWorkerCompletedEventArgs e)
        {
            StopProgressBar();
            Bluetooth_onoff.IsEnabled = true;
            // Detached so showing the outcome does not start the sequence a second time.
            Bluetooth_onoff.Checked -= BluetoothToggle_Checked;
            Bluetooth_onoff.IsChecked = btinterfaceup;
            Bluetooth_onoff.Checked += BluetoothToggle_Checked;
        }
        // end Thread

        private void BluetoothToggle_Checked(object sender, RoutedEventArgs e)
        {
            try{
                if (!bw.IsBusy)
                {
                    StartProgressBar(); 
                    Bluetooth_onoff.IsEnabled = false;
                    // Resets the toggle to the last known state until the worker reports the
                    // outcome, with the Unchecked handler detached so the reset does not stop the
                    // radio.
                    Bluetooth_onoff.Unchecked -= BluetoothToggle_Unchecked;
                    Bluetooth_onoff.IsChecked = btinterfaceup;
                    Bluetooth_onoff.Unchecked += BluetoothToggle_Unchecked;
                    bw.RunWorkerAsync();
                }
                else if (bw.IsBusy)
                {
                    Console.Write("bw.IsBusy == true");
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                Console.Write(ex.Message);
            }
        }

        /// <summary>
        /// Stop BT 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BluetoothToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            // The constructor sets this flag to true, so this branch is always taken.
            if (bw.WorkerSupportsCancellation == true)
            {
                // Only sets CancellationPending; BTStop below still runs at once on the UI thread,
                // even while the worker may be inside Startbt.
                bw.CancelAsync();
                try
                {
                    ibth.BTStop();
                }
                catch(Exception ex)
                {
                    Console.Write(ex.Message);
                }
            }
        }

        /// <summary>
        /// device won't sleep when navigating to this page
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Disabled for as long as the page is shown, so the device does not lock during a
            // test.
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
        }

        /// <summary>
        /// device can sleep when navigating away from this page
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
        }
    }
}
