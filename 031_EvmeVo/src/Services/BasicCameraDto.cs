/*
 * Holds a camera's position in the system enumeration and its display name.
 */
namespace EvmeVo.Services
{
    public class BasicCameraDto
    {
        public BasicCameraDto(int index, string name)
        {
            Index = index;
            Name = name;
        }

        public int Index { get; set; }

        public string Name { get; set; }
    }
}
