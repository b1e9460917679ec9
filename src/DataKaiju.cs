/*
 * Kaiju definition data: localized name and description, AI type, base hit points and background
 * music. It also keeps a win counter that only incrementWin raises and that Wins reads.
 */
using UnityEngine;
namespace LORVINEX
{
    [System.Serializable]
    public class InfoKaiju
    {
        public string nameLocalized;
        public string descLocalized;
    	public string aiType;
        public int baseHP;
        public AudioClip bgMusic;
    }

    public class DataKaiju : MonoBehaviour
    {
        public InfoKaiju info;
        private int wins;

        public void incrementWin()
        {
            wins++;
        }

        public int Wins
        {
            get
            {
                return wins;
            }
        }
    }
}
