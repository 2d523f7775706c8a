using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One shop item per turret: shows its price and level, opens the preview on a tap, buys or
/// upgrades it, and, once owned, is dragged onto a planet slot.
/// </summary>
public class ScrollObject : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public ETURRET turretType;

    [SerializeField] private Text priceText;
    [SerializeField] private Text levelText;

    // How far from a slot (world units) a drop still lands on it.
    [SerializeField] private float dropDistance = 1.0f;

    private bool canDragDrop = false;
    private bool isDrag = false;

    public void CheckCanBuyColor()
    {
        decimal price = PlayerInfo.Instance.GetTurretPrice(turretType);
        priceText.text = price.ToString("N0");

        if ((decimal)PlayerInfo.Instance.myData.coin < price)
            priceText.color = myColor.GetColor(136, 42, 35);
        else
            priceText.color = myColor.GetColor(255, 255, 255);

        levelText.text = "Lv. " + PlayerInfo.Instance.GetMyTurretLevel(turretType);
    }

    public void RefreshCanDragDrop()
    {
        canDragDrop = PlayerInfo.Instance.IsHaveTurret(turretType);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        UIManager.Instance.PreviewTurretOn();
        UIManager.Instance.previewManager.OnTurret(turretType);
    }

    /// <summary>
    /// The item's buy/upgrade button: buys the turret when not owned, else levels it up.
    /// </summary>
    public void BuyOrUpgrade()
    {
        if (!PlayerInfo.Instance.UseCoin(PlayerInfo.Instance.GetTurretPrice(turretType)))
        {
            return;
        }

        if (PlayerInfo.Instance.IsHaveTurret(turretType))
            PlayerInfo.Instance.LevelUp(turretType);
        else
            PlayerInfo.Instance.BuyTurret(turretType);

        AudioManager.Instance.PlaySFX("ui_buy");

        UIManager.Instance.AllScrollObjectCheckCanBuy();
        if (UIManager.Instance.IsPreviewOn)
            UIManager.Instance.previewManager.RefreshAfterUpgrade();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = canDragDrop;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Needed for the begin/end drag messages; the drop is decided on release.
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isDrag)
        {
            return;
        }
        isDrag = false;

        Vector3 pos = Camera.main.ScreenToWorldPoint(eventData.position);
        pos.z = 0f;

        // The nearest slot within dropDistance gets the turret.
        Transform weaponTrans = GameManager.Instance.myPlanet.weaponTrans;
        int nearSlot = -1;
        float nearDist = dropDistance;
        for (int i = 0; i < weaponTrans.childCount; i++)
        {
            Vector3 slotPos = weaponTrans.GetChild(i).position;
            slotPos.z = 0f;
            float dist = (slotPos - pos).magnitude;
            if (dist <= nearDist)
            {
                nearDist = dist;
                nearSlot = i;
            }
        }

        if (nearSlot != -1)
        {
            GameManager.Instance.myPlanet.PlaceTurret(nearSlot, turretType);
            UIManager.Instance.CheckPlayButtonCanPress();
        }
    }
}
