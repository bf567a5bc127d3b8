// Stand-in for the native image engine's file reader outcomes.
namespace MiplWrapper
{
    public enum MiplReaderErrorCode
    {
        IR_OK,
        IR_NOT_SUPPORTED_IMAGE_SIZE,
        IR_NOT_SUPPORTED_FORMAT,
        IR_FILE_NOT_EXIST
    }
}
