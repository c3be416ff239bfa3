/*
 * Drives a monthly temperature bar chart. SetMonthlyChartData runs when the page appears or a
 * month is chosen. It reads every stored TemperatureReading, keeps those in the current Month and
 * Year, and rebuilds the chart items and column labels from them. Month, PreviousMonth, NextMonth
 * and Year are shared navigation state that the month buttons pass back in, with 0 and 13 acting
 * as one-step wrap values. The remaining commands only move between pages through the navigation
 * service.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using AlohaKit.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Models.DMT4760B;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui.ViewModels.DMT4760B;

public partial class ChartPageViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;
    private readonly IDialogService _dialogService;
    private readonly MobileCommanderDatabase _database;

    public BluetoothCollector BluetoothCollector { get; set; } = BluetoothCollector.GetInstance();

    [ObservableProperty]
    private string _genericLabelText = GetMonthDisplayName(DateTime.Now.Month) + " Temperature Readings";

    [ObservableProperty]
    private string _monthDisplayName =
        GetMonthDisplayName(DateTime.Now.Month) + " " + DateTime.Now.Year;

    [ObservableProperty]
    private int _month = DateTime.Now.Month;

    /// <summary>
    /// This starts at 0 in January, and passing 0 back into SetMonthlyChartData steps to December
    /// of the previous year.
    /// </summary>
    [ObservableProperty]
    private int _previousMonth = DateTime.Now.Month - 1;

    /// <summary>
    /// This reaches 13 in December, which SetMonthlyChartData treats as January of the next year.
    /// </summary>
    [ObservableProperty]
    private int _nextMonth = DateTime.Now.Month + 1;

    [ObservableProperty]
    private int _year = DateTime.Now.Year;


    [ObservableProperty]
    private List<TemperatureReading> _temperatureReadings =
        new List<TemperatureReading>();

    [ObservableProperty]
    private ObservableCollection<ChartItem> _multiSeriesChartCollection =
        new ObservableCollection<ChartItem>();
    
    [ObservableProperty]
    private ObservableCollection<string> _columnNames = new();

    /// <summary>
    /// ChartItem.StyleId is matched against these Ids. SetMonthlyChartData assigns 2 to readings at
    /// or below the monthly average and 3 to readings above it.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<ChartGroupStyle> _multiSeriesChartStyles =
        new ObservableCollection<ChartGroupStyle>
        {
            new ChartGroupStyle
            {
                Id = 2,
                BackgroundColor = Colors.SkyBlue
            },
            new ChartGroupStyle
            {
                Id = 3,
                BackgroundColor = Colors.DeepSkyBlue
            },
            new ChartGroupStyle
            {
                Id = 4,
                BackgroundColor = Colors.Red
            }, 
            new ChartGroupStyle
            {
                Id = 5,
                BackgroundColor = Colors.White
            },
        };

    public ChartPageViewModel(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        _dialogService = dialogService;
        _database = database;
    }

    [RelayCommand]
    private async Task Appearing()
    {
        // Uses the stored Month rather than today's, so returning to the page reloads the last
        // month shown.
        await SetMonthlyChartData(Month);
    }
    
    [RelayCommand]
    public async Task SetMonthlyChartData(int selectedMonth)
    {
        // All readings are loaded here and then filtered to the chosen month in memory below.
        var temperatureReadings = await _database.GetAsync<TemperatureReading>();

        // Wraps across year boundaries. From January, 0 or 12 goes to December of the previous
        // year, and from December, 13 or 1 goes to January of the next year. Any other value is a
        // month of the current Year, e.g. Month 5 with selectedMonth 6 gives Month 6,
        // PreviousMonth 5 and NextMonth 7.
        if (Month == 1 && selectedMonth == 0)
        {
            Month = 12; PreviousMonth = Month - 1; NextMonth = 1; Year--;
        }
        else
        {
            if (Month == 12 && (selectedMonth == 13 || selectedMonth == 1))
            {
                Month = 1; PreviousMonth = 12; NextMonth = 2; Year++;
            }
            else
            {
                if (Month == 1 && selectedMonth == 12)
                {
                    Month = 12; PreviousMonth = Month - 1; NextMonth = 1; Year--;
                }
                else
                {
                    Month = selectedMonth;
                    PreviousMonth = Month - 1;
                    NextMonth = Month + 1;
                }
            }
        }
        
        MonthDisplayName = GetMonthDisplayName(Month) + " " + Year;
        GenericLabelText = GetMonthDisplayName(Month) + " Temperature Readings";
        
        TemperatureReadings = temperatureReadings
            .Where(x => x.Timestamp.Month == Month && x.Timestamp.Year == Year).OrderBy(y => y.Timestamp).ToList();
        
        // Both collections are cleared before refilling so they hold one entry per reading in
        // timestamp order. With no readings the chart stays empty.
        MultiSeriesChartCollection.Clear();
        ColumnNames.Clear();

        if (TemperatureReadings.Count > 0)
        {
            // The average is taken over the raw values and then passed through the same display
            // mapping as each bar, so the comparison below is between mapped values.
            var average = GetChartFloatingPointDisplayValue((float) Math.Round(TemperatureReadings.Average(x => x.TemperatureValue), 2));
            
            foreach (var item in TemperatureReadings)
            {
                var timestamp = item.Timestamp.ToString("ddd d MMM",
                    CultureInfo.CreateSpecificCulture("en-US"));

                var temperatureValue = Math.Round(item.TemperatureValue, 2);
                var displayedTemperatureValue = GetChartFloatingPointDisplayValue((float) temperatureValue);
                int styleId = 3;
                if (displayedTemperatureValue <= average)
                {
                    styleId = 2;
                }
                MultiSeriesChartCollection.Add(new ChartItem
                {
                    Value = displayedTemperatureValue,
                    GroupId = 2,
                    StyleId = styleId
                });

                // Labels show the raw value rounded to two decimals, not the mapped bar height.
                ColumnNames.Add(temperatureValue.ToString());
            }
        }
    }
    
    /// <summary>
    /// Rounds to two decimals and subtracts 80 from values whose integer part is 90 or more,
    /// keeping the fraction. For example, 95.37 becomes about 15.37 and 101.2 about 21.2, while
    /// 72.5 is unchanged. The float casts can leave small rounding error.
    /// </summary>
    private static float GetChartFloatingPointDisplayValue(float temperature)
    {
        double roundedValue = Math.Round(temperature, 2);
        float integerPart = (float)Math.Truncate(roundedValue);
        float decimalPart = (float)(roundedValue - integerPart);

        float integerPartToBeDeducted = 0;

        integerPartToBeDeducted += integerPart switch
        {
            >= 100 => 80,
            >= 90 => 80,
            _ => 0
        };

        return integerPart - integerPartToBeDeducted + decimalPart;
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
    private async Task GoToChartPage()
    {
        await _navigationService.NavigateToAsync("//Main/DMT4760B/ChartPage");
    }
    
    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }

    /// <summary>
    /// Month must be 1 to 12 or the DateTime constructor throws. The fixed year only supplies a
    /// valid date, and the name follows the current culture.
    /// </summary>
    private static string GetMonthDisplayName(int month)
    {
        var date = new DateTime(2020, month, 1);
        return date.ToString("MMMM");
    }
}
