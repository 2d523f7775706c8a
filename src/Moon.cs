using UnityEngine;

/// <summary>
/// The moon: a pivot at the planet's centre whose child body carries the Attack. It orbits in
/// battle by turning the pivot.
/// </summary>
public class Moon : MonoBehaviour
{
    public GameObject TailObj;
    public Attack attack;

    [SerializeField] private float orbitSpeed = 120f;

    private bool isOrbit = false;

    void Update()
    {
        if (isOrbit)
        {
            transform.Rotate(0f, 0f, -orbitSpeed * Time.deltaTime);
        }
    }

    public void StartOrbit()
    {
        isOrbit = true;
    }

    public void Stop()
    {
        isOrbit = false;
    }
}
