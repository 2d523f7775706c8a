/*
 * Runs in-app purchases through StoreService. Each Buy method hands a product id and a grant
 * action to Purchase. Purchase shows the loading block, waits for the store callback and hides the
 * block, then runs the grant and a UI refresh only when paid. loadingBlockOn and loadingBlockOff
 * are assigned from outside and must be set before any purchase or restore. RestoreCheck re-grants
 * owned non-consumables from the store's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Store;

/// <summary>
/// 인앱 결제 싱글톤. 스토어 응답을 기다리는 동안 로딩 블록을 띄우고, 결제된 경우에만 지급
/// </summary>
public class IapManager : MonoBehaviour
{
    private static IapManager sInstance = null;
    public static IapManager Instance
    {
        get
        {
            return sInstance;
        }
        private set
        {

        }
    }

    public Action loadingBlockOn;
    public Action loadingBlockOff;

    private const string PRODUCT_COIN_X2 = "coin_x2";
    private const string PRODUCT_NO_ADS = "no_ads";
    private const string PRODUCT_PACKAGE_2 = "package_level2";
    private const string PRODUCT_PACKAGE_3 = "package_level3";
    /// <summary>
    /// Levels added per upgrade purchase, and added to the moon when package 3 finds it already
    /// owned.
    /// </summary>
    private const int UPGRADE_LEVELS = 5; // 업그레이드 상품 하나에 오르는 레벨

    private void Awake()
    {
        sInstance = this;
    }

    private void Purchase(string productId, Action onPaid)
    {
        loadingBlockOn();
        StoreService.Purchase(productId, (paid) =>
        {
            loadingBlockOff();
            // An unpaid result only hides the loading block; nothing is granted or refreshed.
            if (paid)
            {
                onPaid();
                RefreshUI();
            }
        });
    }

    private void RefreshUI()
    {
        UIManager.Instance.TurretBuyUpgradeCheck();
        UIManager.Instance.AllScrollObjectCheckCanBuy();
        UIManager.Instance.InAppHelperRefresh();
    }

    private void GrantCoinx2()
    {
        PlayerInfo.Instance.BuyCoin2Multi();
        UIManager.Instance.InAppBuyCoinSuccess();
    }

    private void GrantNoADS()
    {
        PlayerInfo.Instance.myData.isRemoveAds = true;
        PlayerInfo.Instance.Save();
        UIManager.Instance.NoADSActive();
    }

    public void BuyCoinx2()
    {
        Purchase(PRODUCT_COIN_X2, GrantCoinx2);
    }

    public void BuyNoADS()
    {
        Purchase(PRODUCT_NO_ADS, GrantNoADS);
    }

    public void BuyGetTurret(ETURRET type)
    {
        // Product id is the enum name lower-cased, e.g. turret_get_shove for ETURRET.SHOVE.
        Purchase("turret_get_" + type.ToString().ToLower(), () =>
        {
            PlayerInfo.Instance.BuyTurret(type);
        });
    }

    public void BuyUpgradeTurret(ETURRET type)
    {
        Purchase("turret_upgrade_" + type.ToString().ToLower(), () =>
        {
            // LevelUp runs once per level, five times per purchase.
            for (int i = 0; i < UPGRADE_LEVELS; i++)
            {
                PlayerInfo.Instance.LevelUp(type);
            }
        });
    }

    public void BuyPackageLevel2()
    {
        Purchase(PRODUCT_PACKAGE_2, () =>
        {
            UIManager.Instance.BuyInAppItem_Package();
        });
    }

    // 2단계 패키지 + 달 (이미 있으면 달 레벨 +5)
    public void BuyPackageLevel3()
    {
        Purchase(PRODUCT_PACKAGE_3, () =>
        {
            UIManager.Instance.BuyInAppItem_Package();

            MySaveData data = PlayerInfo.Instance.myData;
            // An owned moon gains five levels, e.g. level 3 becomes 8; otherwise it is unlocked at
            // its stored level.
            if (data.moon_IsHave)
                data.moon_Level = data.moon_Level + UPGRADE_LEVELS;
            else
                data.moon_IsHave = true;
            PlayerInfo.Instance.Save();
        });
    }

    // 이미 산 비소모성 상품(광고 제거, 코인 2배)을 다시 지급
    public void RestoreCheck()
    {
        loadingBlockOn();
        StoreService.Restore((owned) =>
        {
            loadingBlockOff();
            foreach (string productId in owned)
            {
                if (productId == PRODUCT_NO_ADS)
                    GrantNoADS();
                else if (productId == PRODUCT_COIN_X2)
                    GrantCoinx2();
            }
            // Runs even when the owned list matched nothing.
            RefreshUI();
        });
    }
}
