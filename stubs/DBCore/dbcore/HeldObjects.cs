// Stand-in for the native catalog database (DBCore): catalog objects that the wrapper only holds
// and lets go of.
namespace dbcore
{
    public struct DBVolume
    {
        internal int _id;
    }

    public struct DBPreview
    {
        internal int _id;
    }

    public struct DBResource
    {
        internal int _id;
    }
}
