namespace LORVINEX
{
    /// <summary>
    /// Component that carries one kaiju attack definition so it can be set up on an object in the
    /// scene.
    /// </summary>
    public class DataKaijuAttack : UnityEngine.MonoBehaviour
    {
        public InfoKaijuAttack info;
    }
}
