/*
 * SQLite row in the "symptoms" table holding one symptom name. Id auto-increments, and Name is
 * unique and at most 250 characters long.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MobileCommander.Maui.Interfaces;
using SQLite;

namespace MobileCommander.Maui.Models.DMT4760B;

[Table("symptoms")]
public partial class Symptom : ObservableObject, IIdentifiable
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }

    [MaxLength(250), Unique]
    public string Name { get; set; } = string.Empty;
}
