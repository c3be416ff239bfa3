/*
 * Catalogue product item. Its plain properties raise no change notifications; only BackgroundColor
 * is an observable property generated from _backgroundColor, so bindings see colour changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MobileCommander.Maui.Interfaces;

namespace MobileCommander.Maui.Models;

public partial class Product : ObservableObject, IIdentifiable
{
    public int Id { get; set; }

    public string Name { get; set; }

    public string Category { get; set; }

    public string Description { get; set; }

    public string ImageSource { get; set; }

    [ObservableProperty]
    private Color _backgroundColor;
}
