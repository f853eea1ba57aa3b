// Stand-in for FFImageLoading.Transformations' RoundedTransformation: an item of
// CachedImage.Transformations, kept as a value; the image is not rounded here.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
    }
}
