/*
 * Adds a nullable IProduct field, _tgtProduct, to the partial product page view model; it holds
 * null until something assigns it.
 */
using CommunityToolkit.Maui.Alerts;
using MobileCommander.Devices;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using ShopifySharp;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace MobileCommander.Maui.ViewModels.BB702A;
public partial class ProductPageViewModel : BasePageViewModel
{
    IProduct? _tgtProduct;
}
