/*
 * Holds three float gains. The constructor and the properties put them in the order I, P, D.
 */
namespace MrE2Module.Dto
{
    public class XyConfigFileCloseLoop
    {
        public XyConfigFileCloseLoop(float igain, float pgain, float dgain)
        {
            Igain = igain;
            Pgain = pgain;
            Dgain = dgain;
        }

        public float Igain { get; set; }
        public float Pgain { get; set; }
        public float Dgain { get; set; }
    }
}
