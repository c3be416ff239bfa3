/*
 * SQLite row holding a count for a ProductTypeId. Id is the auto-increment key, and no constraint
 * makes ProductTypeId unique.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MobileCommander.Maui.Enums;
using MobileCommander.Maui.Interfaces;
using SQLite;

namespace MobileCommander.Maui.Models;

[Table("ProductTypeIdCount")]
public class ProductTypeIdCount : ObservableObject, IIdentifiable
{
    public ProductTypeId ProductTypeId { get; set; }

    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }

    public int Count { get; set; }

}
