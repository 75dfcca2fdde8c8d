/*
 * Fire1 shoots and Fire2 drops a grenade, after the base cooldown update; Fire1 wins if both are
 * pressed.
 */
using UnityEngine;

public class PlayerFighterBehaviour : FighterBehaviour
{
    protected void Update()
    {
        base.Update();
        if (Input.GetButtonDown("Fire1"))
        {
            Shoot();
        }
        else if (Input.GetButtonDown("Fire2"))
        {
            DropGranade();
        }
    }
}
