/*
 * Display-ready reading, with time and temperature kept as preformatted strings.
 */
namespace MobileCommander.Maui.Models.DMT4760B;

public class TemperatureCalendarReading
{
    public DateTime Timestamp { get; set; }

    public string? TimeRecorded { get; set; }

    public string? TempReading { get; set; }
}
