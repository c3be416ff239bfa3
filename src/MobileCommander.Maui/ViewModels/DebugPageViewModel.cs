/*
 * Drives a debug page for testing a Bluetooth device by hand. Scan starts a BluetoothScanner, and
 * AddDevice keeps the first discovered device whose name matches the BB702A expected name. Connect
 * stops the scan, hooks the device's connection events to label updates, and starts the
 * connection. SendMacAddressRequest shows the device's notification bytes as hex. Scan must run
 * before the other commands; without a device, they only show "Please scan first...".
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Devices;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.Internals;
using Plugin.BLE.Abstractions.EventArgs;
using MobileCommander.Services.Navigation;
using Microsoft.Maui.Platform;


namespace MobileCommander.Maui.ViewModels
{
    public partial class DebugPageViewModel : ObservableObject
    {
        private readonly INavigationService _navigationService;
        
        
        [ObservableProperty]
        private bool _isFoundDeviceLabelVisible;

        [ObservableProperty]
        private string _connectLabelText = "";

        [ObservableProperty]
        private bool _isConnectedLabelVisible;

        [ObservableProperty]
        private bool _isMacAddressRequestResponseLabelVisible;

        [ObservableProperty]
        private string _macAddressRequestResponseText = "";
        
        /// <summary>
        /// Created on the first Scan and reused by later scans, and Connect uses it to stop
        /// scanning.
        /// </summary>
        private BluetoothScanner _scanner;
       
        
        /// <summary>
        /// Stays null until a matching device is discovered; after that AddDevice never replaces
        /// it.
        /// </summary>
        public MobileCommander.Devices.Interfaces.IBluetoothDevice Device { get; set; }


        public DebugPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }
        

        [RelayCommand]
        private async Task Scan()
        {
            
            _scanner ??= new BluetoothScanner();
            // Removing the handler before adding it means repeated Scan taps leave exactly one
            // AddDevice subscription.
            _scanner.DeviceDiscovered -= AddDevice;
            _scanner.DeviceDiscovered += AddDevice;
            await _scanner.Scan();
        }

        [RelayCommand]
        private async Task Connect()
        {
            if (Device == null)
            {
                SetConnectedLabel();
                return;
            }
            // Scanning stops before the connection attempt begins.
            await _scanner.StopScan();
            // Each event is unsubscribed and then resubscribed, so pressing Connect again never
            // runs a handler twice.
            Device.DeviceConnected -= SetConnectedLabel;
            Device.DeviceConnected += SetConnectedLabel;
            Device.DeviceConnectionException -= SetConnectedLabelException;
            Device.DeviceConnectionException += SetConnectedLabelException;
            Device.DeviceUnknownException -= SetConnectedLabelException;
            Device.DeviceUnknownException += SetConnectedLabelException;

            await Device.Connect();


        }

        [RelayCommand]
        private async Task SendMacAddressRequest()
        {
            if (Device == null)
            {
                SetConnectedLabel();
                return;
            }
            Device.DeviceNotificationReceived -= SetNotificationReceivedText;
            Device.DeviceNotificationReceived += SetNotificationReceivedText;
            // AddDevice only ever creates BB702ABluetoothDevice instances, and this cast relies on
            // that.
            await ((MobileCommander.Devices.BB702A.BB702ABluetoothDevice)Device).RequestMacAddress();

        }

        /// <summary>
        /// Called once for every device the scanner reports; devices with other names are ignored.
        /// </summary>
        private async Task AddDevice(object sender, DeviceEventArgs args)
        {

            await Task.Run(() =>
            {
                string expectedDeviceName = MobileCommander.Devices.BB702A.BB702ABluetoothDevice.GetExpectedDeviceName();
                // Only the first match counts: once Device is set, later devices with the expected
                // name leave it unchanged.
                if (this.Device == null && args.Device.Name == expectedDeviceName)
                {
                    Device = new MobileCommander.Devices.BB702A.BB702ABluetoothDevice(args.Device);
                    

                }
                // Runs for every discovered device, but the label only becomes visible once Device
                // is set.
                SetDeviceLabel();
            });
        }

        private void SetDeviceLabel()
        {

            if (this.Device != null)
            {
                IsFoundDeviceLabelVisible = true;
            }
        }

        /// <summary>
        /// Used both for the no-device case and as the DeviceConnected handler, which is why it
        /// checks Device.
        /// </summary>
        private void SetConnectedLabel()
        {
            if (Device == null)
            {
                ConnectLabelText = "Please scan first...";
            }
            else
            {
                ConnectLabelText = "Connected!";
            }
            IsConnectedLabelVisible = true;
        }
        private void SetConnectedLabelException()
        {
            ConnectLabelText = "Could not connect to device";
            IsConnectedLabelVisible = true;
        }
        
        private void SetNotificationReceivedText(byte[] bytes)
        {
            // BitConverter.ToString writes hyphen-separated hex pairs, e.g. bytes {0x0A, 0xFF}
            // become "0A-FF"; an empty array gives an empty string.
            MacAddressRequestResponseText = BitConverter.ToString(bytes);
            IsMacAddressRequestResponseLabelVisible = true;
        } 

        [RelayCommand]
        private async Task GoBack()
        {
            await _navigationService.PopAsync();
        }


    }
}
