using MobileCommander.Devices.BB702A;
using MobileCommander.Maui.Enums;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Models;
using MobileCommander.Maui.Services;
using MobileCommander.Maui.ViewModels;
using Plugin.BLE;

namespace MobileCommander.Tests.App;

public class RulesTests
{
    [Fact]
    public void BluetoothCollector_keeps_one_device_per_product_and_replaces_it_when_another_is_selected()
    {
        TestApp.Fresh();
        var collector = BluetoothCollector.GetInstance();
        var product = new UserProductModel { Id = 7, Name = "Swing" };
        var first = new BB702ABluetoothDevice(CrossBluetoothLE.Current.Swing);
        var second = new BB702ABluetoothDevice(CrossBluetoothLE.Current.Swing);

        Assert.False(collector.InsertBluetoothConnection(first));   // no product selected yet
        collector.ChangeSelectedProductModel(product);
        Assert.Null(collector.GetCurrentBluetoothDevice());
        Assert.True(collector.ChangeSelectedBluetoothDevice(first));
        Assert.False(collector.InsertBluetoothConnection(product, second));
        Assert.Same(first, collector.GetBluetoothDevice(product));

        Assert.True(collector.ChangeSelectedBluetoothDevice(second));
        Assert.Same(second, collector.GetBluetoothDevice(product));
        Assert.Single(collector.GetBluetoothConnections()!);

        collector.CleanUserProductModelConnection();
        Assert.Null(collector.GetBluetoothDevice(product));
    }

    [Theory]
    [InlineData(0, new string[0], "Cozy Baby Swing")]
    [InlineData(1, new string[0], "Cozy Baby Swing_1")]
    [InlineData(1, new[] { "Cozy Baby Swing_1", "Cozy Baby Swing_2" }, "Cozy Baby Swing_3")]
    public async Task New_product_name_gets_the_first_free_count_suffix(int count, string[] existing, string expected)
    {
        TestApp.Fresh();
        var database = MobileCommanderDatabaseService.Instance;
        await database.SaveAsync(new ProductTypeIdCount { ProductTypeId = ProductTypeId.BB702A, Count = count });
        foreach (string name in existing)
            await TestApp.SavedProduct(name);
        var app = TestApp.Start(fresh: false);

        var edit = await app.GoTo<EditProductPageViewModel>("//Main/SelectProduct/SelectProductModel/EditProduct",
            new Dictionary<string, object> { ["UserProductModel"] = new UserProductModel { Name = "Cozy Baby Swing", ProductTypeId = ProductTypeId.BB702A } });
        edit.AppearingCommand.Execute(null);

        Assert.Equal(expected, edit.DeviceIdentifier);
    }

    [Theory]
    [InlineData(8, 1, "8m")]
    [InlineData(15, 2, "15m")]
    [InlineData(30, 3, "30m")]
    public async Task Reopened_remote_shows_the_swings_timer_minutes_on_the_slider(ushort minutes, double slider, string display)
    {
        var (app, remote) = await TestApp.StartOnSwingRemote(connected: true);
        var swing = (BB702ABluetoothDevice)remote.Device;
        await swing.ConfigureMainSwitch(MainSwitchStatus.On);
        await swing.ConfigureSwingGear(1);
        await swing.ConfigureTimingTime(minutes);

        await app.Navigation.NavigateToAsync("//Main");
        remote = await app.OpenSwingRemote("Nursery swing");

        Assert.Equal((slider, display, "Connected"), (remote.SwingTimerSliderValue, remote.SwingTimerSelectedMinutesDisplay, remote.ConnectButtonText));
        Assert.Equal(1, remote.SwingGearSliderValue);
    }
}
