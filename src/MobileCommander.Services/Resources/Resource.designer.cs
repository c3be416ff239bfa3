namespace MobileCommander.Services
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {

        public Resource()
        {
        }
    }
}
