/*
 * Turns a hex color string from a binding into a MAUI Color with ColorTypeConverter, parsed with
 * the invariant culture. A null value becomes black (#000000), and converting back is not
 * supported.
 */
using System.Globalization;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Converters;

namespace MobileCommander.Maui.Converters;

public class ColorHexStringToMAUIColorConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        string hexColor = "#000000";
        if (value != null)
        {
            // A value that is not a string makes this cast throw.
            hexColor = (string)value;
        }

        var typeConverter = new ColorTypeConverter();
        var colorResult = (Color)typeConverter.ConvertFromInvariantString(hexColor);
        return colorResult;
    }

    public object ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
