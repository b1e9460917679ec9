/*
 * Maps an inclusive factor span, min to max, to a damage amount.
 */
namespace LORVINEX
{
    [System.Serializable]
    public class InfoDamageRange
    {
        public int damage;
        public float min;
        public float max;
    }
}
