/*
 * Scrolls three background pieces left at a constant speed and recycles them in turn, moving
 * whichever one is next to x 150 once it passes x -50, so the strip never runs out.
 */
using UnityEngine;

public class BackGroundLoop : MonoBehaviour
{
    public Transform obj01;
    public Transform obj03;
    public Transform obj02;

    Transform nearTrans;

    public float speed = 0.35f;

    void OnEnable()
    {
        obj01.localPosition = new Vector3(30, 0, 0);
        obj02.localPosition = new Vector3(105, 0, 0);
        obj03.localPosition = new Vector3(170, 0, 0);

        // Pieces recycle in the order 01, 02, 03, so obj01 is the first one watched.
        nearTrans = obj01;
    }

    // Update is called once per frame
    void Update()
    {
        float fValue = Time.deltaTime * speed;
        obj01.Translate(-fValue, 0, 0);
        obj02.Translate(-fValue, 0, 0);
        obj03.Translate(-fValue, 0, 0);

        // Only the watched piece is tested each frame; at speed 0.35, obj01 takes about 229 s to
        // travel from 30 to -50.
        if (nearTrans.localPosition.x < -50.0f)
        {
            nearTrans.localPosition = new Vector3(150, 0, 0);

            if (nearTrans == obj01)
            {
                nearTrans = obj02;
            }
            else if (nearTrans == obj02)
            {
                nearTrans = obj03;
            }
            else if (nearTrans == obj03)
            {
                nearTrans = obj01;
            }
        }
    }
}
