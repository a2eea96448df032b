/*
 * Inspector data component holding an activation flag, a level and a balance value.
 */
using UnityEngine;

public class MyComp : MonoBehaviour
{
    public bool activate;

    public int level = 2;
    public float balance = 0.5f;


}
