/*
 * Each frame, sets the line renderer's second point to the distance of the first hit along a
 * forward ray, or to 300 when nothing is hit.
 */
using UnityEngine;

public class LaserEffect : MonoBehaviour
{
    private LineRenderer lr;
    
    void Start()
    {
        lr = GetComponent<LineRenderer>();
    }

    void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity))
        {
            lr.SetPosition(1, new Vector3(0, 0, hit.distance));
        }
        else
        {
            lr.SetPosition(1, new Vector3(0, 0, 300));
        }
    }
}
