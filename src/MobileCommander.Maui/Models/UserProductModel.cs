/*
 * SQLite row for a product the user has added, holding ProductId, ProductTypeId and a user-given
 * Name and Description. ProductGuid defaults to Guid.Empty until it is set.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MobileCommander.Maui.Enums;
using MobileCommander.Maui.Interfaces;
using SQLite;

namespace MobileCommander.Maui.Models;

[Table("UserProductModel")]
public partial class UserProductModel : ObservableObject, IIdentifiable
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }

    public int ProductId { get; set; }

    public ProductTypeId ProductTypeId { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public Guid ProductGuid { get; set; } = System.Guid.Empty;

    public string? ImageSource { get; set; }

    /// <summary>
    /// The generated BackgroundColor property is observable for the UI, but Ignore keeps SQLite
    /// from storing it.
    /// </summary>
    [ObservableProperty]
    [property: Ignore]
    private Color _backgroundColor;
}
