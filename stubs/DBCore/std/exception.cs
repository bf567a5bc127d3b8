// Stand-in for the native catalog database (DBCore): the standard exception.
namespace std
{
    public unsafe struct exception
    {
        private sbyte* _message;

        public sbyte* what()
        {
            return _message;
        }
    }
}
