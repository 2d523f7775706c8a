using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's planet: hp, the eight turret slots under weaponTrans, and the moon.
/// </summary>
public class Planet : MonoBehaviour
{
    public GameObject modelObj;
    public Moon myMoon;
    public Transform weaponTrans;

    public bool isTriggerStay = false;
    public float planetMaxHp = 100f;

    [SerializeField] private GameObject turretPrefab;
    [SerializeField] private GameObject[] slotMarkers;

    [SerializeField] private GameObject hpBarObj;
    [SerializeField] private Image hpBarImage;

    [SerializeField] private float hitDamage = 10f;
    [SerializeField] private float stayDamagePerSec = 5f;

    private float hp = 100f;
    private bool isCustomizeMode = false;
    private PlanetObject[] turretObjs = new PlanetObject[8];

    void Start()
    {
        RefreshPlanet();
        Reset();
    }

    public void RefreshPlanet()
    {
        // 100 hp at level 1, 20 more per level.
        planetMaxHp = 100f + ((int)PlayerInfo.Instance.myData.planet_Level - 1) * 20f;
    }

    public void RefreshMoon()
    {
        myMoon.gameObject.SetActive(PlayerInfo.Instance.myData.moon_IsHave);
        // 20 damage at level 1, 10 more per level.
        myMoon.attack.damage = 20f + ((int)PlayerInfo.Instance.myData.moon_Level - 1) * 10f;
    }

    public void CustomizeModeOn()
    {
        SetCustomizeMode(true);
        // Each time the shop shows, Play follows the turrets already on the planet (a fresh save has none).
        UIManager.Instance.CheckPlayButtonCanPress();
    }

    public void CustomizeModeOff()
    {
        SetCustomizeMode(false);
    }

    // Slot markers and the turrets' shop look, shown only while customizing in the shop.
    private void SetCustomizeMode(bool isOn)
    {
        isCustomizeMode = isOn;
        foreach (GameObject marker in slotMarkers)
        {
            marker.SetActive(isOn);
        }
        foreach (PlanetObject turret in turretObjs)
        {
            if (!turret)
                continue;
            if (isOn)
                turret.CustomizeModeOn();
            else
                turret.CustomizeModeOff();
        }
    }

    public void MoonStop()
    {
        myMoon.Stop();
    }

    public void HpBarClose()
    {
        hpBarObj.SetActive(false);
    }

    public void GameStart()
    {
        RefreshPlanet();
        hp = planetMaxHp;
        hpBarObj.SetActive(true);
        RefreshHpBar();

        foreach (PlanetObject turret in turretObjs)
        {
            if (turret)
                turret.FireStart();
        }

        if (PlayerInfo.Instance.myData.moon_IsHave)
        {
            RefreshMoon();
            myMoon.TailObj.SetActive(true);
            myMoon.StartOrbit();
        }
    }

    public void GameOver()
    {
        foreach (PlanetObject turret in turretObjs)
        {
            if (turret)
                turret.FireStop();
        }
        myMoon.Stop();
    }

    public void Reset()
    {
        transform.rotation = Quaternion.identity;
        hp = planetMaxHp;
        isTriggerStay = false;
        BuildTurrets();
    }

    public int GetTurretObjectCount()
    {
        int count = 0;
        foreach (PlanetObject turret in turretObjs)
        {
            if (turret)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Puts a turret type on a slot. A type sits on one slot at most, so it leaves any other slot.
    /// </summary>
    public void PlaceTurret(int slot, ETURRET type)
    {
        ETURRET[] turrets = PlayerInfo.Instance.myData.turrets;
        for (int i = 0; i < turrets.Length; i++)
        {
            if (turrets[i] == type)
            {
                turrets[i] = ETURRET.NONE;
            }
        }
        turrets[slot] = type;

        PlayerInfo.Instance.Save();
        BuildTurrets();
    }

    // One PlanetObject per filled slot of myData.turrets, made from turretPrefab on that slot.
    private void BuildTurrets()
    {
        ETURRET[] turrets = PlayerInfo.Instance.myData.turrets;
        for (int i = 0; i < turretObjs.Length; i++)
        {
            if (turretObjs[i])
            {
                Destroy(turretObjs[i].gameObject);
                turretObjs[i] = null;
            }

            if (turrets[i] == ETURRET.NONE)
            {
                continue;
            }

            Transform slot = weaponTrans.GetChild(i);
            GameObject obj = Instantiate(turretPrefab, slot);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;

            turretObjs[i] = obj.GetComponent<PlanetObject>();
            turretObjs[i].myTurretType = turrets[i];

            if (isCustomizeMode)
                turretObjs[i].CustomizeModeOn();
            else
                turretObjs[i].CustomizeModeOff();
        }
    }

    private void Hurt(float damage)
    {
        hp = Mathf.Max(0f, hp - damage);
        RefreshHpBar();

        // PlanetDestroyed clears isGameStart, so this happens once.
        if (hp <= 0f)
        {
            GameManager.Instance.PlanetDestroyed();
        }
    }

    private void RefreshHpBar()
    {
        hpBarImage.fillAmount = hp / planetMaxHp;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Enemy") && GameManager.Instance.isGameStart)
        {
            isTriggerStay = true;
            Hurt(hitDamage);
            UIManager.Instance.BloodScreenOn();
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (col.CompareTag("Enemy") && GameManager.Instance.isGameStart)
        {
            isTriggerStay = true;
            // Trigger checks run on the fixed step.
            Hurt(stayDamagePerSec * Time.fixedDeltaTime);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Enemy"))
        {
            isTriggerStay = false;
        }
    }
}
