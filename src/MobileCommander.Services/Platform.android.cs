/*
 * Declares a class with only an empty parameterless constructor.
 */
namespace MobileCommander.Services
{
    public class PlatformClass1
    {
        public PlatformClass1()
        {
        }
    }
}
