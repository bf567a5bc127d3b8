// Stand-in for the native catalog database (DBCore): the exception the catalog raises.
namespace dbcore
{
    public unsafe struct DBException
    {
        private sbyte* _message;

        public sbyte* what()
        {
            return _message;
        }
    }
}
