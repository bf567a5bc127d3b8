// Stand-in for the native image engine's HDR merge setting.
namespace MiplWrapper
{
    public class HDRSettingWrapper
    {
        public bool Alignment { get; set; }

        public bool Cancel { get; set; }

        public bool ChromaticAberrations { get; set; }

        public bool Deghost { get; set; }

        public int DeghostAmount { get; set; }

        public bool Denoise { get; set; }

        public bool SingleImageHDR { get; set; }

        public bool fullOpen { get; set; }
    }
}
