/*
 * SQLite row for one temperature measurement. It refers to a thermometer through the plain integer
 * ThermometerId and carries its Timestamp, and Id auto-increments on insert.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MobileCommander.Maui.Interfaces;
using SQLite;

namespace MobileCommander.Maui.Models.DMT4760B;

[Table("TemperatureReading")]
public partial class TemperatureReading : ObservableObject, IIdentifiable
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }

    public int ThermometerId { get; set; }

    public float TemperatureValue { get; set; }

    public DateTime Timestamp { get; set; }
}
