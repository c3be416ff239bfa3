/*
 * Groups one calendar date with the temperature readings shown for that date.
 */
using System.Collections.ObjectModel;

namespace MobileCommander.Maui.Models.DMT4760B;

public class EventModel
{
    public DateTime Date { get; set; }

    public Collection<TemperatureCalendarReading> TemperatureReadings { get; set; } = new();
}
