/*
 * Shows haveObj or notHaveObj for one turret type, choosing by PlayerInfo's ownership check each
 * time Refresh is called.
 */
using UnityEngine;

// 인앱 상품 하나의 보유/미보유 표시를 맞춤
public class InAppBuyHelper : MonoBehaviour
{
    [SerializeField]
    private ETURRET turretType;
    [SerializeField]
    private GameObject haveObj;
    [SerializeField]
    private GameObject notHaveObj;

    public void Refresh()
    {
        bool isHave = PlayerInfo.Instance.IsHaveTurret(turretType);
        haveObj.SetActive(isHave);
        notHaveObj.SetActive(!isHave);
    }
}
