// Stand-in for the cross-promotion SDK's component: show() only records and prints that it was shown.
using System;
using UnityEngine;

public class CrossMarketingManager : MonoBehaviour
{
    public static CrossMarketingManager Instance { get; private set; }

    public bool shown;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void show()
    {
        shown = true;
        Console.WriteLine("CrossMarketing: show");
    }
}
