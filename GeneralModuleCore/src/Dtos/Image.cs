namespace GeneralModuleCore.Dtos
{
    /// <summary>
    /// Raw pixel bytes of one camera frame with its size.
    /// </summary>
    public class Image
    {
        public Image(byte[] data, int width, int height)
        {
            Data = data;
            Width = width;
            Height = height;
        }

        public byte[] Data { get; }

        public int Width { get; }

        public int Height { get; }
    }
}
