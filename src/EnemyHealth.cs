/*
 * Tracks hit points for the Enemy on the same object. Damage comes from PlayerProjectile triggers,
 * and a kill reports to EnemySpawnManager, pays coins and score, and deactivates the object for
 * reuse. Planet contact kills most types without reward. Preview enemies lose no hp and skip Die,
 * Disappear and rewards.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Enemy))]
public class EnemyHealth : MonoBehaviour
{
    public Enemy enemy;

    /// <summary>
    /// Current hit points, kept at 0 or more by HurtDamage; reset to maxHp on enable and by SetHp.
    /// </summary>
    [SerializeField] public float hp = 100.0f;
    [SerializeField] public float maxHp = 100.0f;

    public GameObject dieParticle;

    public Vector3 hpBarPosition = Vector3.zero;

    /// <summary>
    /// Multiplies the non-boss score in GiveCoinScore.
    /// </summary>
    public float scoreDiameter = 1.0f;

    public bool isPreview = false;

    void Awake()
    {
        enemy = GetComponent<Enemy>();
    }

    void OnEnable()
    {
        // Uses the maxHp left by the last SetHp, so a reused enemy starts at its previous scaled
        // value until SetHp runs again.
        hp = maxHp;
    }

    /// <summary>
    /// Scales the base by the Enemy's current type: base 100 gives 150 for TYPE_02, 50 for TYPE_03,
    /// 130 for TYPE_04 and TYPE_05, and 100 otherwise. hp restarts full.
    /// </summary>
    public void SetHp(float maxHp)
    {
        switch(enemy.myEnemyType)
        {
            case EENEMYTYPE.TYPE_01:
                this.maxHp = maxHp;
                break;

            case EENEMYTYPE.TYPE_02:
                this.maxHp = maxHp * 1.5f;
                break;

            case EENEMYTYPE.TYPE_03:
                this.maxHp = maxHp * 0.5f;
                break;

            case EENEMYTYPE.TYPE_04:
                this.maxHp = maxHp * 1.3f;
                break;

            case EENEMYTYPE.TYPE_05:
                this.maxHp = maxHp * 1.3f;
                break;

            default:
                this.maxHp = maxHp;
                break;
        }

        hp = this.maxHp;
    }

    private void EnemyHpBarSet()
    {

    }

    public void HurtDamage(float damage, bool isIgnore = true, Collider2D col = null)
    {
        // Hits on an enemy already marked dead are ignored entirely.
        if (enemy && enemy.isDie)
        {
            return;
        }

        // Makes MoveCorou hold briefly after its next step.
        enemy.pushStiff = true;

        if(!isPreview)
        {
            hp = Mathf.Max(0, hp - damage);
        }

        // The damage number shows even for preview enemies, whose hp does not change.
        GameManager.Instance.AddDamageText(transform.position, Quaternion.identity, damage);

        if (hp <= 0)
        {
            // Die deactivates the object; GiveCoinScore still reads its position for the coin
            // effect.
            Die();
            GiveCoinScore();
        }
        else
        {
            AudioManager.Instance.PlaySFX("enemy_hit");
        }
    }

    public void GiveCoinScore()
    {
        if(isPreview)
        {
            return;
        }

        if (!enemy.isBoss)
        {
            // Integer Random.Range gives 30 to 49, and the wave bonus adds 50% per wave after the
            // first. In wave 3, a roll of 40 gives 40 + 40 = 80 coins, and with scoreDiameter 1
            // the score is 50 × 1 × 3 = 150.
            int coin = Random.Range(30, 50);

            float waveBonusRatio = ((int)GameManager.Instance.WaveNum - 1.0f) * 0.5f;
            coin += (int)(coin * waveBonusRatio);

            GameManager.Instance.AddCoinEffect(transform.position);
            PlayerInfo.Instance.AddCoin(coin, false);
            PlayerInfo.Instance.AddScore((int)(50.0f * scoreDiameter * (int)GameManager.Instance.WaveNum));
        }
        else
        {
            GameManager.Instance.AddCoinEffect(transform.position);
            // Boss coins are 1500–2299 times the wave, and the score is 2500 per wave.
            PlayerInfo.Instance.AddCoin(Random.Range(1500, 2300) * (int)GameManager.Instance.WaveNum, false);
            PlayerInfo.Instance.AddScore((int)GameManager.Instance.WaveNum * 2500);
        }
    }

    public void DieInvoke()
    {
        Die();
    }

    /// <summary>
    /// isKill is passed on to the spawn manager; planet contact passes false.
    /// </summary>
    public void Die(bool isKill = true)
    {
        if(enemy.isDie)
        {
            return;
        }

        if(isPreview)
        {
            return;
        }

        // A unique boss hands its death to EnemyUniqueRotate and stays active here; without that
        // component, nothing happens.
        if (enemy.myEnemyType == EENEMYTYPE.UNIQUEBOSS)
        {
            EnemyUniqueRotate enemyUniqueRotate = GetComponent<EnemyUniqueRotate>();

            if (enemyUniqueRotate != null)
            {
                enemyUniqueRotate.Die();

                enemy.isDie = true;
            }
        }
        else
        {
            EnemySpawnManager.Instance.RemoveSpawnEnemy(this, isKill);
            AudioManager.Instance.PlaySFX("enemy_explosion");

            Disappear();
        }
    }

    public void Disappear()
    {
        if (isPreview)
        {
            return;
        }

        GameObject obj;
        // dieParticle only gates the effect; the object comes from the EnemyDie pool and takes the
        // model's scale.
        if (dieParticle != null && ObjectPoolManager.TryGetNextObject("EnemyDie", transform.position, Quaternion.identity, out obj))
        {
            if (enemy.modelTrans)
            {
                obj.transform.localScale = enemy.modelTrans.localScale;
            }
        }

        // Marked dead before deactivation; Enemy.OnEnable clears the flag on reuse.
        if (enemy)
        {
            enemy.isDie = true;
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the enemy with no effect, sound or reward. With temp set, it also unregisters from
    /// the spawn manager as not killed, as the off-screen check does.
    /// </summary>
    public void JustDisppear(bool temp = false)
    {
        if (temp)
        {
            EnemySpawnManager.Instance.RemoveSpawnEnemy(this, false);
        }

        if(enemy)
        {
            enemy.isDie = true;
        }

        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("PlayerProjectile"))
        {
            
            // The Attack may sit on the collider's object, a child or a parent; a projectile with
            // none does nothing.
            Attack attack = col.GetComponent<Attack>();

            if(attack == null)
            {
                attack = col.GetComponentInChildren<Attack>();

                if(attack == null)
                {
                    attack = col.GetComponentInParent<Attack>();
                }
            }
            if (attack != null)
            {
                HurtDamage(attack.damage, false, col);
            }
        }
        else if (col.CompareTag("Planet"))
        {
            // TYPE_01 enemies and unique bosses survive touching the planet; other types die
            // without kill credit or reward.
            if (enemy.myEnemyType != EENEMYTYPE.UNIQUEBOSS && enemy.myEnemyType != EENEMYTYPE.TYPE_01)
            {
                Die(false);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        // Marks the hpBarPosition offset in the editor when the object is selected.
        Gizmos.DrawWireSphere(transform.position + hpBarPosition, 0.2f);
    }
}
