/*
 * Holds each ground piece's settings: a direction number, plus optional gold and light objects
 * with their flags.
 */
using UnityEngine;

public class GroundManager : MonoBehaviour
{
    public int groundDirection;
    public bool isGold;
    public GameObject gold;
    public bool isLight;
    public GameObject light;

    void Start()
    {
      
    }

    void Update()
    {

    }
}
