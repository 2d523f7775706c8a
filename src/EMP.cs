/*
 * When an Enemy-tagged collider enters the trigger, that enemy is held still for two seconds.
 */
using UnityEngine;

public class EMP : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Enemy"))
        {
            Enemy enemy = col.GetComponentInParent<Enemy>();
            enemy.Emp(2.0f);
        }
    }
}
