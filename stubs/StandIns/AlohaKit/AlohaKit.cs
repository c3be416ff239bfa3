// Stand-in for AlohaKit's chart models: what a chart draws (nothing is drawn here).
using Microsoft.Maui.Graphics;

namespace AlohaKit.Models
{
    public class ChartItem
    {
        public float Value { get; set; }
        public int GroupId { get; set; }
        public int StyleId { get; set; }
    }

    public class ChartGroupStyle
    {
        public int Id { get; set; }
        public Color? BackgroundColor { get; set; }
    }
}
