// Stand-in for Xamarin.Forms.PancakeView's DropShadow: the shadow values a PancakeView keeps.
namespace Xamarin.Forms.PancakeView
{
    public class DropShadow
    {
        public Color Color { get; set; }

        public Point Offset { get; set; }

        public float BlurRadius { get; set; }
    }
}
