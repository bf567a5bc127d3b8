/*
 * Exception for a failed image load that keeps the message and the image path in its own fields;
 * ToString returns only those two, with the path line first.
 */
using System;

namespace Common.Core.Exceptions
{
    [Serializable]
    public class LoadImageException : Exception
    {
        private readonly string _message;
        private readonly string _imagePath;

        public LoadImageException(string message, string imagePath)
        {
            this._message = message;
            this._imagePath = imagePath;
        }

        public override string ToString()
        {
            return $"Failed load image with path: {_imagePath}{Environment.NewLine}{_message}";
        }
    }
}
