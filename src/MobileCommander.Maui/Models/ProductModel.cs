/*
 * Product model entry tied to a ProductTypeId. BackgroundColor and ImageSource are generated
 * observable properties, so bound views update when either one changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MobileCommander.Maui.Enums;
using MobileCommander.Maui.Interfaces;

namespace MobileCommander.Maui.Models;

public partial class ProductModel : ObservableObject, IIdentifiable
{
    public int Id { get; set; }

    public ProductTypeId ProductTypeId { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    [ObservableProperty]
    private Color _backgroundColor;

    [ObservableProperty]
    public ImageSource _imageSource;
}
