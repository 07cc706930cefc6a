/*
 * Holds a public isWatchAd flag; Init and Update2 do nothing.
 */
using UnityEngine;

public class FightManager
{
    public bool isWatchAd;
    public void Init()
    {

    }
    public void Update2(float dt)
    {
    }

}
