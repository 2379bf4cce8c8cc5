/*
 * Holds one point of a vector: a long index plus float X and Y coordinates. All three can be
 * written after construction.
 */
namespace MrE2Module.Mvvm.Models.InputSignalStage
{
    public class CoordinateDto
    {
        public CoordinateDto(long index, float coordinateX, float coordinateY)
        {
            Index = index;
            CoordinateX = coordinateX;
            CoordinateY = coordinateY;
        }

        public long Index { get; set; }
        public float CoordinateX { get; set; }
        public float CoordinateY { get; set; }
    }
}
