// Stand-in for FFImageLoading's ITransformation: the type of the items of
// CachedImage.Transformations.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}
