// The phone's part and no more: create the app, open its window (which starts the app), show its first page.
using System.Collections;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileCommander.Maui;

var mauiApp = MauiProgram.CreateMauiApp();
IWindow window = mauiApp.Services.GetRequiredService<IApplication>().CreateWindow(null);
window.Created();

Page page = Shell.Current!.CurrentPage;
Console.WriteLine($"== {page.Title} ==");
foreach (var property in page.BindingContext!.GetType().GetProperties())
{
    object? value = property.GetIndexParameters().Length == 0 ? property.GetValue(page.BindingContext) : null;
    if (value is string text)
        Console.WriteLine($"{property.Name}: {text}");
    else if (value is IEnumerable items && value is not ICommand)
        Console.WriteLine($"{property.Name}: {string.Join(", ", items.Cast<object>().Select(item => item.GetType().GetProperty("Name")?.GetValue(item) ?? item))}");
}
