/*
 * Lists the two product kinds, BB702A = 0 and Thermometer = 1.
 */
namespace MobileCommander.Maui.Enums;

public enum ProductTypeId
{
    BB702A,
    Thermometer
}
