/*
 * Exercises the DMT-4760B thermometer screens end to end. Thermometers are added through the
 * product picker, a reading from the simulated thermometer is recorded into SQLite, and saved
 * readings are shown on the chart and calendar pages. AddThermometer walks the chain of view
 * models a user taps through and returns the name the setup page chose. OpenThermometer saves a
 * product before start-up and opens it from My Products. SaveReading seeds readings into the
 * database service before the app starts, so the pages find them when they load.
 */
using AlohaKit.Models;
using Microsoft.Maui.Controls;
using MobileCommander.Maui.Enums;
using MobileCommander.Maui.Models;
using MobileCommander.Maui.Models.DMT4760B;
using MobileCommander.Maui.Services;
using MobileCommander.Maui.ViewModels;
using MobileCommander.Maui.ViewModels.DMT4760B;
using MobileCommander.Maui.Views.DMT4760B;
using Plugin.BLE.Abstractions.Contracts;
using ThermometerPage = MobileCommander.Maui.ViewModels.DMT4760B.ProductPageViewModel;

namespace MobileCommander.Tests.App;

public class ThermometerTests
{
    // My Products + -> Thermometers -> DMT-4760B -> CycleSetupPage names it -> Submit
    private static async Task<string> AddThermometer(TestApp app)
    {
        // Each step takes the current page's view model, so the order matters. The add command
        // opens the categories page, and choosing Thermometers opens the model list. The model
        // list runs its Appearing command before its single model is taken.
        await app.ViewModel<MainPageViewModel>().GoToAddProductPageCommand.ExecuteAsync(null);
        var categories = app.ViewModel<SelectProductPageViewModel>();
        categories.SelectedProduct = categories.Products.Single(p => p.Name == "Thermometers");
        await categories.ProductSelectedCommand.ExecuteAsync(categories.SelectedProduct);

        var models = app.ViewModel<SelectProductModelPageViewModel>();
        models.AppearingCommand.Execute(null);
        models.SelectedProductModel = Assert.Single(models.ProductModels);
        await models.ProductModelSelectedCommand.ExecuteAsync(null);

        Assert.IsType<CycleSetupPage>(app.Page);
        var setup = app.ViewModel<CycleSetupPageViewModel>();
        setup.AppearingCommand.Execute(null);
        Assert.Equal("joytech_thermometer", setup.MainImage);
        // The name is read once Appearing has filled the setup page, and GoToMainPage then stores
        // the product under it.
        string name = setup.DeviceIdentifier;
        await setup.GoToMainPageCommand.ExecuteAsync(null);
        return name;
    }

    // A thermometer saved earlier, opened from My Products
    private static async Task<(TestApp App, ThermometerPage Page, UserProductModel Product)> OpenThermometer()
    {
        TestApp.Fresh();
        // One thermometer is saved and the app is started keeping that data. The only listed
        // product is then selected, and its page's Appearing command runs before the tests use it.
        var product = await TestApp.SavedProduct("DMT-4760B", ProductTypeId.Thermometer);
        var app = TestApp.Start(fresh: false);
        var main = app.ViewModel<MainPageViewModel>();
        await main.UserProductModelSelectedCommand.ExecuteAsync(main.UserProductModels.Single());
        var page = app.ViewModel<ThermometerPage>();
        page.AppearingCommand.Execute(null);
        return (app, page, product);
    }

    private static Task SaveReading(DateTime timestamp, float fahrenheit) =>
        MobileCommanderDatabaseService.Instance.SaveAsync(new TemperatureReading { ThermometerId = 1, TemperatureValue = fahrenheit, Timestamp = timestamp });

    [Fact]
    public async Task Adding_two_thermometers_names_them_lists_them_and_opens_the_thermometer_page()
    {
        var app = TestApp.Start();

        Assert.Equal("DMT-4760B", await AddThermometer(app));
        // A second thermometer of the same model gets a suffix, so the first is DMT-4760B and the
        // next DMT-4760B_1.
        Assert.Equal("DMT-4760B_1", await AddThermometer(app));

        var main = app.ViewModel<MainPageViewModel>();
        // PageAppearing runs again before the list is read, so both added products are listed in
        // the order added.
        await main.PageAppearingCommand.ExecuteAsync(null);
        Assert.Equal(["DMT-4760B", "DMT-4760B_1"], main.UserProductModels.Select(p => p.Name));
        Assert.All(main.UserProductModels, p => Assert.Equal(ProductTypeId.Thermometer, p.ProductTypeId));

        await main.UserProductModelSelectedCommand.ExecuteAsync(main.UserProductModels[1]);
        Assert.IsType<MobileCommander.Maui.Views.DMT4760B.ProductPage>(app.Page);
        Assert.Equal("DMT-4760B_1", app.ViewModel<ThermometerPage>().UserProductModel!.Name);
    }

    [Fact]
    public async Task Recording_saves_the_thermometers_temperature_in_Fahrenheit_for_the_product()
    {
        var (app, page, product) = await OpenThermometer();
        // The simulated thermometer reports Celsius. 36.65 × 9 / 5 + 32 gives 97.97 °F, which is
        // saved against the opened product's Id and shown with two decimals.
        app.Radio.Thermometer.Temperature = 36.65;

        await page.RecordTemperatureCommand.ExecuteAsync(null);

        var reading = Assert.Single(await app.Database.GetAsync<TemperatureReading>());
        Assert.Equal(product.Id, reading.ThermometerId);
        Assert.Equal(97.97f, reading.TemperatureValue, 2);
        Assert.Equal("97.97 °F", page.LastReadingText);
        Assert.Empty(Page.Alerts);
    }

    [Fact]
    public async Task Recording_with_the_radio_off_no_thermometer_in_range_or_no_reading_saves_nothing_and_says_so()
    {
        var (app, page, _) = await OpenThermometer();
        // Three failing records run in a row: first the radio is off, then the thermometer is out
        // of range with the scan timeout cut to 100, then a temperature of 0 reads as no reading.
        // Each adds one alert, in that order, and none saves a row.
        app.Radio.State = BluetoothState.Off;
        await page.RecordTemperatureCommand.ExecuteAsync(null);

        app.Radio.State = BluetoothState.On;
        app.Radio.Thermometer.InRange = false;
        app.Radio.Adapter.ScanTimeout = 100;
        await page.RecordTemperatureCommand.ExecuteAsync(null);

        app.Radio.Thermometer.InRange = true;
        app.Radio.Thermometer.Temperature = 0;
        await page.RecordTemperatureCommand.ExecuteAsync(null);

        Assert.Empty(await app.Database.GetAsync<TemperatureReading>());
        Assert.Collection(Page.Alerts,
            alert => Assert.Equal("Error: Please enable Bluetooth on your device", alert),
            alert => Assert.StartsWith("Error: No thermometer found", alert),
            alert => Assert.StartsWith("Error: The thermometer gave no reading", alert));
    }

    [Fact]
    public async Task Chart_shows_this_months_readings_and_moves_months_across_the_year()
    {
        TestApp.Fresh();
        var now = DateTime.Now;
        // Two readings fall in the current month and one a year back, so only the first two are
        // charted. Column names are the readings as text, and each bar's value is the reading less
        // 80, so 97.5 gives 17.5.
        await SaveReading(new DateTime(now.Year, now.Month, 1, 7, 0, 0), 97.5f);
        await SaveReading(new DateTime(now.Year, now.Month, 2, 7, 0, 0), 98.5f);
        await SaveReading(now.AddYears(-1), 99.1f);
        var app = TestApp.Start(fresh: false);
        var chart = await app.GoTo<ChartPageViewModel>("//Main/DMT4760B/ChartPage");

        await chart.AppearingCommand.ExecuteAsync(null);
        Assert.Equal(["97.5", "98.5"], chart.ColumnNames);
        Assert.Equal([(17.5f, 2), (18.5f, 3)], chart.MultiSeriesChartCollection.Select(item => (item.Value, item.StyleId)));

        // Starting from whatever month the test runs in, steps forward reach December and one more
        // reaches January of the next year. One step back returns to December of the earlier year,
        // and the label names that month.
        while (chart.Month != 12)
            await chart.SetMonthlyChartDataCommand.ExecuteAsync(chart.NextMonth);
        int december = chart.Year;
        await chart.SetMonthlyChartDataCommand.ExecuteAsync(chart.NextMonth);
        Assert.Equal((1, december + 1, $"January {december + 1}"), (chart.Month, chart.Year, chart.MonthDisplayName));
        await chart.SetMonthlyChartDataCommand.ExecuteAsync(chart.PreviousMonth);
        Assert.Equal((12, december, "December Temperature Readings"), (chart.Month, chart.Year, chart.GenericLabelText));
    }

    [Fact]
    public async Task Calendar_groups_readings_by_day_in_time_order()
    {
        TestApp.Fresh();
        var day = new DateTime(2026, 11, 3);
        // The later reading on the first day is saved first. The calendar must key events by day
        // in day order and list each day's readings by time, so the 6.5-hour reading precedes the
        // 21-hour one.
        await SaveReading(day.AddHours(21), 98.1f);
        await SaveReading(day.AddHours(6.5), 97.4f);
        await SaveReading(day.AddDays(1).AddHours(7), 97.9f);
        var app = TestApp.Start(fresh: false);

        var calendar = await app.GoTo<CalendarPageViewModel>("//Main/DMT4760B/CalendarPage");

        Assert.Equal([day, day.AddDays(1)], calendar.Events.Keys);
        Assert.Equal(["97.4", "98.1"], calendar.Events[day].Cast<TemperatureCalendarReading>().Select(r => r.TempReading));
    }

    [Fact]
    public async Task Add_calendar_event_lists_the_seeded_moods_and_symptoms()
    {
        var app = TestApp.Start();
        var calendar = await app.GoTo<CalendarPageViewModel>("//Main/DMT4760B/CalendarPage");
        await calendar.GoToAddCalendarEventCommand.ExecuteAsync(null);

        var addEvent = app.ViewModel<AddCalendarEventPageViewModel>();
        var announced = new List<string?>();
        // Property names raised during Appearing are recorded, so Moods and then Symptoms must
        // each be announced once, in that order.
        addEvent.PropertyChanged += (_, e) => announced.Add(e.PropertyName);
        await addEvent.AppearingCommand.ExecuteAsync(null);

        Assert.Equal([nameof(addEvent.Moods), nameof(addEvent.Symptoms)], announced);
        Assert.Equal(["Happy", "Tired", "Stressed", "Sad"], addEvent.Moods.Select(m => m.Name));
        Assert.Equal(["Cramping", "Bloating", "Acne", "Headache"], addEvent.Symptoms.Select(s => s.Name));
    }
}
