using System.Collections;
using UnityEngine;

/// <summary>
/// A turret on a planet slot (or in the preview). Fires pooled bullets along its up.
/// </summary>
public class PlanetObject : MonoBehaviour
{
    public ETURRET myTurretType = ETURRET.NONE;

    // Shown while the turret sits on the planet in the shop.
    [SerializeField] private GameObject customizeObj;

    [SerializeField] private float fireInterval = 0.3f;
    [SerializeField] private float bulletSpeed = 12f;

    public void FireStart()
    {
        // Restarted rather than stacked, since the preview calls FireStart more than once.
        StopCoroutine("FireCorou");
        StartCoroutine("FireCorou");
    }

    public void FireStop()
    {
        StopCoroutine("FireCorou");
    }

    public void CustomizeModeOn()
    {
        customizeObj.SetActive(true);
    }

    public void CustomizeModeOff()
    {
        customizeObj.SetActive(false);
    }

    IEnumerator FireCorou()
    {
        WaitForSeconds wait = new WaitForSeconds(fireInterval);

        while (true)
        {
            yield return wait;

            GameObject obj;
            if (ObjectPoolManager.TryGetNextObject("Bullet", transform.position, transform.rotation, out obj))
            {
                Attack attack = obj.GetComponent<Attack>();
                // 10 damage at level 1, 5 more per level, for every turret type.
                attack.damage = 10f + (PlayerInfo.Instance.GetMyTurretLevel(myTurretType) - 1) * 5f;
                attack.speed = bulletSpeed;
                attack.effectType = myTurretType;
            }
        }
    }
}
