// Stand-in for OnScreenSizeMarkup.Maui: the screen-size mappings that the app sets at its start (nothing is sized here).
using OnScreenSizeMarkup.Maui.Categories;
using OnScreenSizeMarkup.Maui.Mappings;

namespace OnScreenSizeMarkup.Maui
{
    public class Manager
    {
        public static Manager Current { get; } = new();

        public bool UseNativeScreenResolution { get; set; }
        public List<SizeMappingInfo> Mappings { get; set; } = [];
    }
}

namespace OnScreenSizeMarkup.Maui.Mappings
{
    public class SizeMappingInfo(double diagonalSize, ScreenCategories category)
    {
        public double DiagonalSize { get; } = diagonalSize;
        public ScreenCategories Category { get; } = category;
    }
}

namespace OnScreenSizeMarkup.Maui.Categories
{
    public enum ScreenCategories { NotSet, ExtraSmall, Small, Medium, Large, ExtraLarge }
}
