/*
 * Declares an empty class whose only member is a constructor.
 */
namespace Devices
{
    public class PlatformClass1
    {
        public PlatformClass1()
        {
        }
    }
}
