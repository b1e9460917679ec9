/*
 * Creates one copy of source, from the pool manager when there is one, places it under this
 * object's parent with this object's local position, rotation and scale, and then destroys this
 * spawner. Update calls Generate only while the static spawnedThisFrame flag is false and sets it
 * afterwards, and because the flag is static it is shared by every SpawnPrefab.
 */
using UnityEngine;

namespace LORVINEX
{
public class SpawnPrefab : LORVINEX.ALTBehaviour
{
    public GameObject source;
    public static bool  spawnedThisFrame = false;

    private float posX;
    private float minSec;
    private float maxSec;

    private void Update()
    {
        if(spawnedThisFrame)
        {
            return;
        }

        Generate();
        spawnedThisFrame = true;
    }

    private void Generate()
    {
        if(source == null)
        {
            return;
        }

        GameObject go;
        bool poolInstantiated = false;

        if(GetPoolMgr() != null)
        {
            go = GetPoolMgr().Instantiate(source, true);
            poolInstantiated = true;
        }
        else
        {
            go = GameObject.Instantiate(source) as GameObject;
        }

        go.transform.parent = this.transform.parent;
        go.transform.localPosition = this.transform.localPosition;
        go.transform.localRotation = this.transform.localRotation;
        go.transform.localScale = this.transform.localScale;

        go.SetActive(true);

        // Copies tagged "Enemy" are handed to GenerateEnemy after they are active.
        if(go.tag == "Enemy")
        {
            GenerateEnemy.SpawnEnemyCustom(go);
        }

        // Pooled copies get an "Init" message, which is ignored when no component handles it.
        if(poolInstantiated)
        {
            go.SendMessage("Init", null, SendMessageOptions.DontRequireReceiver);
        }
        
        // Copies tagged GenPowerUp are expected to carry a GeneratePowerUp component, which is
        // enabled here.
        if( go.CompareTag("GenPowerUp") )
        {
            go.GetComponent<GeneratePowerUp>().enabled = true;
        }

        GameObject.Destroy(this.gameObject);
    }
}

}
