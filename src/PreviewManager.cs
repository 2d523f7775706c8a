/*
 * Runs a turret preview panel. OnTurret shows the chosen turret from turretList, starts it firing,
 * sets how the preview enemy moves, and fills in the level and stat texts. When the selection
 * changes, the new turret is placed at an offset and flipped, and weaponTrans turns to -180
 * degrees over 0.3 seconds while touch input is blocked. When that turn finishes, OverDirection
 * hides the previous turret, resets the transforms and unblocks touch. RefreshAfterUpgrade depends
 * on nowOpenTurret having been set by an earlier OnTurret call, and OffTurret hides and clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Text;

public class PreviewManager : MonoBehaviour {
    /// <summary>
    /// nowOpenTurret is the turret on display. prevOpenTurret is the one shown before the latest
    /// switch, which OverDirection hides once the turn finishes.
    /// </summary>
    PlanetObject nowOpenTurret;
    PlanetObject prevOpenTurret;
    public List<PlanetObject> turretList;

    public Transform weaponTrans;

    public Enemy previewEnemy;
    public ETURRET selectedTurretType;

    public Text previewInfoBeforeText;
    public Text previewInfoText;
    public Text levelText;

    /// <summary>
    /// Stays true until the first OnTurret call ends. During that call the loop never breaks, so
    /// every turret gets CustomizeModeOff and every non-matching turret is deactivated.
    /// </summary>
    bool isFirst = true;

    void OnEnable() { }

    public void OnTurret(ETURRET turretType) {
        if(!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        if(!previewEnemy.gameObject.activeSelf) {
            previewEnemy.gameObject.SetActive(true);
        }

        foreach(var turret in turretList) {
            // 처음 켜졌을 때는 꺼주고
            if(isFirst) {
                turret.CustomizeModeOff();
            }

            // 무기 설정
            if(turretType == turret.myTurretType) {
                // 선택했던 사격무기가 또 선택됐을 때
                if(nowOpenTurret == turret) {
                    EnemyMoveType(turretType);
                    nowOpenTurret.FireStop();
                    nowOpenTurret.FireStart();
                    TurretInfo(nowOpenTurret);
                    return;

                }
                prevOpenTurret = nowOpenTurret;
                nowOpenTurret = turret;
                selectedTurretType = turret.myTurretType;

                // 켤 때
                if(nowOpenTurret != null) {
                    AudioManager.Instance.PlaySFX("ui_preview_on");
                    // The incoming turret is set below centre and rotated 180 degrees.
                    // OverDirection moves it back to zero position and identity rotation after
                    // weaponTrans finishes its turn.
                    nowOpenTurret.transform.localPosition = new Vector3(0f, -1.12f, 0f);
                    nowOpenTurret.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);

                    nowOpenTurret.gameObject.SetActive(true);
                    nowOpenTurret.FireStart();
                }

                // Touch stays blocked until OverDirection, run from OnComplete, turns it off.
                // DOKill first stops any running tween on weaponTrans without completing it, so
                // the killed tween's OnComplete does not run.
                UIManager.Instance.TouchBlockOn();

                weaponTrans.DOKill();
                weaponTrans.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, -180), 0.3f)
                    .OnComplete(() => OverDirection());

                // 처음-> 다른 사격무기로 넘어갈 때 나머지 꺼줌
                if(!isFirst) {
                    break;
                }
            }
            // 처음엔 다꺼줌
            else if(isFirst) {
                turret.gameObject.SetActive(false);
            }

        }

        EnemyMoveType(turretType);

        // 처음-> 다른 사격무기로 넘어갈 때 새로운 사격무기
        TurretInfo(nowOpenTurret);
        if(!isFirst && nowOpenTurret != null) {
            nowOpenTurret.gameObject.SetActive(true);
            nowOpenTurret.FireStart();
        }

        if(isFirst) {
            isFirst = false;
        }
    }

    /// <summary>
    /// Shows the stored level as "Lv. n", then lowers it by one so level 1 gives each formula's
    /// base value. The label and colour depend on the type group. Float stats are shown with one
    /// decimal, and the rest are cast to int.
    /// </summary>
    void TurretInfo(PlanetObject turrObj) {
        var nowLevel = PlayerInfo.Instance.GetMyTurretLevel(turrObj.myTurretType);
        levelText.text = "Lv. " + nowLevel;
        nowLevel--;

        StringBuilder sb = new StringBuilder();
        switch(turrObj.myTurretType) {
        case ETURRET.ALLKILL:
        case ETURRET.AIRBOMB:
        case ETURRET.ICEROAD:
        case ETURRET.CROWDCONTROL:
            previewInfoBeforeText.text = "COOLTIME";
            previewInfoBeforeText.color = myColor.GetColor(64, 104, 159);
            break;
        case ETURRET.FLYTRAP:
            previewInfoBeforeText.text = "SPEED";
            previewInfoBeforeText.color = myColor.GetColor(75, 152, 57);
            break;
        case ETURRET.AIRDOT:
        case ETURRET.GRAVITY:
            previewInfoBeforeText.text = "DURATION";
            previewInfoBeforeText.color = myColor.GetColor(75, 152, 57);
            break;
        default:
            previewInfoBeforeText.text = "ATK";
            previewInfoBeforeText.color = myColor.GetColor(201, 170, 63);
            break;
        }

        float atk = 0f;

        // A type with no case here leaves the builder empty, so previewInfoText is cleared.
        switch(turrObj.myTurretType) {
        case ETURRET.AIRBOMB:
            // Each level takes 0.5 off, with a floor of 10. Level 5 gives nowLevel 4, so 15 - 2 =
            // 13.0. Level 12 gives 15 - 5.5 = 9.5, which is clamped to 10.0.
            atk = Mathf.Max(15f - nowLevel * 0.5f, 10f);
            sb.Append(atk.ToString("F1"));
            break;
        case ETURRET.AIRDOT:
            atk = Mathf.Min(3f + nowLevel * 0.2f, 6f);
            sb.Append(atk.ToString("F1"));
            break;
        case ETURRET.AIREXPLOSION:
            atk = 10 + nowLevel * 10;
            sb.Append((int)atk);
            break;
        case ETURRET.ALLKILL:
            atk = 30f;
            sb.Append((int)atk);
            break;
        case ETURRET.CROWDCONTROL:
            atk = Mathf.Max(6f - nowLevel * 0.3f, 3f);
            sb.Append(atk.ToString("F1"));
            break;
        case ETURRET.DRILL:
            atk = 10 + nowLevel * 10;
            sb.Append((int)atk);
            break;
        case ETURRET.FLYTRAP:
            atk = Mathf.Min(1f + nowLevel * 0.2f, 3f);
            sb.Append(atk.ToString("F1"));
            break;
        case ETURRET.GRAVITY:
            atk = Mathf.Min(4f + nowLevel * 0.25f, 10f);
            sb.Append(atk.ToString("F1"));
            break;
        case ETURRET.GUIDED_MULTIPLE:
            // Adds half a point per level. Level 4 gives nowLevel 3, so 2 + 1.5 = 3.5.
            atk = 2 + nowLevel * 2f / 4f;
            sb.Append(atk.ToString("F1"));
            break;
        case ETURRET.GUIDED_SINGLE:
            atk = 20 + nowLevel * 10;
            sb.Append((int)atk);
            break;
        case ETURRET.ICEROAD:
            atk = Mathf.Max(2.5f - nowLevel * 0.1f, 1.5f);
            sb.Append(atk.ToString("F1"));
            break;
        case ETURRET.LASER:
            atk = 10 + nowLevel * 2;
            sb.Append((int)atk);
            break;
        case ETURRET.NORMAL_MULTIPLE:
            atk = 3 + nowLevel;
            sb.Append((int)atk);
            break;
        case ETURRET.NORMAL_SINGLE:
            atk = 10 + nowLevel;
            sb.Append((int)atk);
            break;
        case ETURRET.PASS:
            atk = 70 + nowLevel * 70;
            sb.Append((int)atk);
            break;
        case ETURRET.PERCENT:
            atk = 5 + nowLevel;
            sb.Append((int)atk);
            break;
        case ETURRET.SHOVE:
            atk = 10 + nowLevel * 5;
            sb.Append((int)atk);
            break;
        case ETURRET.SMITE:
            atk = 100 + nowLevel * 100;
            sb.Append((int)atk);
            break;
        case ETURRET.SPLASH:
            atk = 10 + nowLevel * 2;
            sb.Append((int)atk);
            break;
        case ETURRET.Y:
            atk = 5 + nowLevel * 2;
            sb.Append((int)atk);
            break;
        }

        previewInfoText.text = sb.ToString();
    }

    /// <summary>
    /// Moves the preview enemy horizontally for the listed types and vertically for DRILL and
    /// SHOVE. For every other type its movement is stopped.
    /// </summary>
    void EnemyMoveType(ETURRET turretType) {
        switch(turretType) {
        case ETURRET.GUIDED_SINGLE:
        case ETURRET.CROWDCONTROL:
        case ETURRET.LASER:
        case ETURRET.GUIDED_MULTIPLE:
        case ETURRET.ICEROAD:
        case ETURRET.GRAVITY:
        case ETURRET.Y:
        case ETURRET.AIRDOT:
        case ETURRET.FLYTRAP:
            previewEnemy.StartPreviewMove();
            break;
        case ETURRET.DRILL:
        case ETURRET.SHOVE:
            previewEnemy.StartPreviewMoveVertical();
            break;
        default:
            previewEnemy.StopPreviewMove();
            break;
        }
    }

    /// <summary>
    /// Completion callback of the weaponTrans tween. It resets weaponTrans only when a turret is
    /// open, but it always ends the touch block.
    /// </summary>
    private void OverDirection() {
        if(prevOpenTurret != null) {
            prevOpenTurret.gameObject.SetActive(false);
        }
        if(nowOpenTurret) {
            nowOpenTurret.transform.localPosition = Vector3.zero;
            nowOpenTurret.transform.localRotation = Quaternion.identity;

            weaponTrans.localRotation = Quaternion.identity;
        }

        UIManager.Instance.TouchBlockOff();
    }

    /// <summary>
    /// Called after an upgrade so the panel shows the new level's stats. It reactivates the turret
    /// if needed and restarts its fire. It reads nowOpenTurret without a null check, so an OnTurret
    /// call must come first.
    /// </summary>
    public void RefreshAfterUpgrade() {
        if(!nowOpenTurret.gameObject.activeSelf) {
            nowOpenTurret.gameObject.SetActive(true);
        }

        nowOpenTurret.FireStop();
        nowOpenTurret.FireStart();
        TurretInfo(nowOpenTurret);
    }

    /// <summary>
    /// Clearing nowOpenTurret makes the next OnTurret call treat any turret as a new selection,
    /// which brings back the turn animation. Touch is unblocked here as well, since no
    /// OverDirection call may follow.
    /// </summary>
    public void OffTurret() {
        if(nowOpenTurret != null) {
            nowOpenTurret.gameObject.SetActive(false);
        }
        nowOpenTurret = null;
        UIManager.Instance.TouchBlockOff();
    }
}
