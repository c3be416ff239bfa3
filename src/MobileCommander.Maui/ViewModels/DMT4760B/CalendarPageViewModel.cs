/*
 * Builds the calendar's events from stored temperature readings once, in the constructor, and
 * exposes page-navigation commands. InitCalendar reads every TemperatureReading, groups the
 * readings into one EventModel per calendar day, sorts each day's readings by time of day, and
 * adds each day to Events. It also sets the selected date to today and the culture to en-US.
 * Because this runs only at construction, readings stored later appear only in a newly created
 * instance.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Models.DMT4760B;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;
using Plugin.Maui.Calendar.Enums;
using Plugin.Maui.Calendar.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static SQLite.SQLite3;

namespace MobileCommander.Maui.ViewModels.DMT4760B;

public partial class CalendarPageViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;
    private readonly IDialogService _dialogService;
    private readonly MobileCommanderDatabase _database;
    public CalendarPageViewModel(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        _dialogService = dialogService;
        _database = database;

        InitCalendar();
    }

    [ObservableProperty]
    public DateTime _selectedDate;

    /// <summary>
    /// The calendar opens in the two-week layout.
    /// </summary>
    private WeekLayout _calendarLayout = WeekLayout.TwoWeek;
    public WeekLayout CalendarLayout
    {
        get => _calendarLayout;
        set => SetProperty(ref _calendarLayout, value);
    }

    public System.Globalization.CultureInfo Culture
    {
        get => _culture;
        set => SetProperty(ref _culture, value);
    }

    public EventCollection Events { get; set; } = new EventCollection();

    /// <summary>
    /// Field initializers run before the constructor body, so InitCalendar replaces this invariant
    /// culture with en-US.
    /// </summary>
    private System.Globalization.CultureInfo _culture = System.Globalization.CultureInfo.InvariantCulture;

    public BluetoothCollector BluetoothCollector { get; set; } = BluetoothCollector.GetInstance();

    private void InitCalendar()
    {
        SelectedDate = DateTime.Now.Date;
        Culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");


        // The database read runs synchronously on the thread that constructs the view model.
        var collectedReadings = _database.Get<TemperatureReading>();
        var eventList = new List<EventModel>();
        
        foreach (var reading in collectedReadings)
        {
            // A new model is built for every reading but is kept only for the first reading of its
            // day; for later readings only its Date is used to find the existing model.
            EventModel? eventModel = new EventModel() { Date = reading.Timestamp.Date };
            // Any scans the whole list on each reading, so the cost grows with the number of
            // readings times the number of distinct days.
            if (!eventList.Any(x => x.Date == reading.Timestamp.Date))
            {
                eventModel.TemperatureReadings.Add(new TemperatureCalendarReading()
                {
                    TempReading = reading.TemperatureValue.ToString(),
                    TimeRecorded = reading.Timestamp.ToShortTimeString(),
                    Timestamp = reading.Timestamp
                });
                eventList.Add(eventModel);
                // Skipping the append below keeps the day's first reading from being added twice.
                continue;
            }

            eventList.FirstOrDefault(x => x.Date == eventModel.Date.Date)
                ?.TemperatureReadings
                .Add(new TemperatureCalendarReading()
                {
                    TempReading = reading.TemperatureValue.ToString(),
                    TimeRecorded = reading.Timestamp.ToShortTimeString(),
                    Timestamp = reading.Timestamp
                });
        }

        foreach (var item in eventList)
        {
            // Sorting by Hour and then Minute ignores seconds, and OrderBy keeps ties stable. For
            // example, readings at 14:05:30 and 14:05:10 keep their database order.
            var readings = item.TemperatureReadings.ToList()
                   .OrderBy(x => x.Timestamp.Hour)
                   .ThenBy(x => x.Timestamp.Minute)
                   .ToList();

            // Dates in eventList are unique, so each date key is added to Events once.
            Events.Add(item.Date, readings);
        }
    }

    [RelayCommand]
    private async Task GoToChartPage()
    {
        // A route starting with "//" is an absolute Shell route, resolved from the shell root.
        await _navigationService.NavigateToAsync("//Main/DMT4760B/ChartPage");
    }

    [RelayCommand]
    private async Task GoToThermometerPage()
    {
        await _navigationService.NavigateToAsync("//Main/DMT4760B/ProductPage");
    }

    [RelayCommand]
    private async Task GoToCalendarPage()
    {
        await _navigationService.NavigateToAsync("//Main/DMT4760B/CalendarPage");
    }

    [RelayCommand]
    private async Task GoToAddCalendarEvent()
    {
        await _navigationService.NavigateToAsync("//Main/DMT4760B/AddCalendarEventPage");
    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }
}
