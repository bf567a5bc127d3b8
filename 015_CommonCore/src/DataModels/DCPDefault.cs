/*
 * Serializable pairing of a canonized camera name and model with its default DCP file name; the
 * parameterless constructor starts both as empty strings rather than null.
 */
namespace Common.Core.DataModels
{
    [System.Serializable]
    public class DCPDefault
    {
        public string CanonizedCameraNameModel { get; set; }
        public string DefaultDcpFileName { get; set; }

        public DCPDefault()
        {
            CanonizedCameraNameModel = string.Empty;
            DefaultDcpFileName = string.Empty;
        }

        public DCPDefault(string canonizedCameraNameModel, string defaultDcpFileName)
        {
            this.CanonizedCameraNameModel = canonizedCameraNameModel;
            this.DefaultDcpFileName = defaultDcpFileName;
        }
    }
}
