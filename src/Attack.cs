using UnityEngine;

/// <summary>
/// Damage that EnemyHealth reads from a "PlayerProjectile" collider. With a speed it is a bullet:
/// it flies along its up, applies its turret's effect to the first enemy it hits and turns off, or where it leaves the view.
/// </summary>
public class Attack : MonoBehaviour
{
    public float damage = 10f;
    public float speed = 0f;
    public ETURRET effectType = ETURRET.NONE;

    [SerializeField] private float slowRatio = 0.5f;
    [SerializeField] private float slowTime = 2f;

    private bool isHit = false;

    void OnEnable()
    {
        isHit = false;
    }

    void Update()
    {
        // Turned off a frame after the hit, so the enemy's own trigger message still sees it.
        if (isHit)
        {
            gameObject.SetActive(false);
            return;
        }

        if (speed > 0f)
        {
            transform.Translate(transform.up * speed * Time.deltaTime, Space.World);

            // A bullet ends where it leaves the camera's view: what waits off screen is not hit.
            Camera cam = Camera.main;
            Vector3 scrPoint = cam.WorldToScreenPoint(transform.position);
            if (scrPoint.x < 0 || scrPoint.y < 0 || scrPoint.x > cam.pixelWidth || scrPoint.y > cam.pixelHeight)
            {
                gameObject.SetActive(false);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (speed <= 0f || isHit || !col.CompareTag("Enemy"))
        {
            return;
        }

        isHit = true;
        speed = 0f;

        if (effectType == ETURRET.CROWDCONTROL)
        {
            GameObject emp;
            ObjectPoolManager.TryGetNextObject("EMP", transform.position, Quaternion.identity, out emp);
            return;
        }

        // A killing hit has already turned the enemy off, and an inactive parent is not found.
        Enemy enemy = col.GetComponentInParent<Enemy>();
        if (enemy == null)
        {
            return;
        }

        if (effectType == ETURRET.SHOVE)
        {
            enemy.Shove();
        }
        else if (effectType == ETURRET.ICEROAD)
        {
            enemy.SlowOn(slowRatio);
            enemy.CancelInvoke("SlowOff");
            enemy.Invoke("SlowOff", slowTime);
        }
    }
}
