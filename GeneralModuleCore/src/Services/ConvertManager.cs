using System;

namespace GeneralModuleCore.Services
{
    public interface IConvertManager
    {
        float ConvertDegreesToRadians(float degrees);
    }

    public class ConvertManager : IConvertManager
    {
        public float ConvertDegreesToRadians(float degrees)
        {
            return (float)(degrees * Math.PI / 180.0);
        }
    }
}
