using MobileCommander.Devices;
using MobileCommander.Devices.BB702A;
using MobileCommander.Devices.Interfaces;
using MobileCommander.Maui.Models;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.BLE.Abstractions.Extensions;

namespace MobileCommander.Maui.Helpers;

/// <summary>
/// This is a singleton class based on the thread-safe singleton pattern. It uses different techniques to protect 
/// state against multithreaded access. This means that we can safely access the BluetoothCollector class from
/// different pages or viewmodels
/// </summary>
public class BluetoothCollector : BluetoothConnectionPool
{
    private static BluetoothCollector? _instance = null;
    private static readonly object _lock = new();

    private IBluetoothDevice? _currentDevice;
    private UserProductModel? _currentUserProductModel;

    #region Singleton Pattern

    private BluetoothCollector(){}

    /// <summary>
    /// This method is used to get and set the reference to the BluetoothCollector object.
    /// </summary>
    /// <returns>Returns the BluetoothCollector object</returns>
    public static BluetoothCollector GetInstance()
    {
        // The lock ensures only one instance is created, even when the first calls arrive
        // concurrently.
        lock (_lock)
        {
            _instance ??= new BluetoothCollector();
        }
        
        return _instance;
    }
    #endregion

    /// <summary>
    /// Method that allows changing the selected product model or Bluetooth device. The logic
    /// implemented in this method takes care of storing the new Bluetooth device in the
    /// Bluetooth collection for easy access by the main program.
    /// </summary>
    /// <returns>Returns true if the device object is the same as the current device (as set by the GetBluetoothDevice method),
    /// otherwise the method returns false. In this case, the method cleans up the currently connected device and confirms that
    /// the bluetooth connection info gets inserted into the collection.</returns>
    public bool ChangeSelectedBluetoothDevice(IBluetoothDevice bluetoothDevice)
    {
        // The current device is replaced before the insert attempt, so it changes even if both
        // inserts fail.
        _currentDevice = bluetoothDevice;

        // If we attempt to add a Bluetooth device but we find out that the device exists already
        // then we're in the situation where we switching between different DMT4760B devices. In 
        // this case, the device passed in as a parameter is different from our device. To 
        // accommodate this scenario, simply clean up our connection and then insert the new
        // device connection.
        if (!InsertBluetoothConnection(_currentDevice))
        {
            // Removes the entry under the current model's id so the second insert can store the
            // new device.
            CleanUserProductModelConnection();
            return InsertBluetoothConnection(_currentDevice);
        }

        return true;
    }

    /// <summary>
    /// This method simply stores the new model and bluetooth device info in the appropriate models
    /// </summary>
    public void ChangeSelectedProductModel(UserProductModel userProductModel)
    {
        _currentUserProductModel = userProductModel;
        // The current device becomes whatever the pool holds for this model, or null if nothing
        // was inserted under its id.
        _currentDevice = GetBluetoothDevice(_currentUserProductModel);
    }

    public void CleanUserProductModelConnection()
    {
        if (_currentUserProductModel != null)
        {
            CleanDevice(_currentUserProductModel.Id.ToString());
        }
    }
    
    /// <summary>
    /// Method that allows to iterate through the collection of Bluetooth connections.
    /// </summary>
    /// <returns>Returns the Bluetooth device based on model number and mac address pair</returns>
    public IBluetoothDevice? GetBluetoothDevice(UserProductModel userProductModel)
    {
        // The lookup key is the model id as a string, the same key the inserts use.
        return Search(userProductModel.Id.ToString());
    }

    public IBluetoothDevice? GetCurrentBluetoothDevice()
    {
        return _currentDevice;
    }

    public UserProductModel? GetCurrentUserProductModel()
    {
        return _currentUserProductModel;
    }
    
    /// <returns>Returns true if we can insert the new Bluetooth connection into the collection. If
    /// a connection under the identifier already exists, we return false and do not insert the new
    /// connection.</returns>
    public bool InsertBluetoothConnection(IBluetoothDevice device)
    {
        if(_currentUserProductModel != null)
        {
            return Insert(_currentUserProductModel.Id.ToString(), device);
        }
        
        return false;
    }

    public bool InsertBluetoothConnection(UserProductModel userProductModel, IBluetoothDevice device)
    {
        return Insert(userProductModel.Id.ToString(), device);
    }
}
