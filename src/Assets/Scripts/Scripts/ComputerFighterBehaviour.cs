/*
 * On every 100th frame, casts rays 50 units forward and backward from one unit above the car. An
 * Enemy or Player ahead triggers a shot, and one behind triggers a grenade drop; base.Update still
 * runs every frame to cool down.
 */
using UnityEngine;

public class ComputerFighterBehaviour : FighterBehaviour 
{
    protected void Update()
    {
        base.Update();
        if (Time.frameCount % 100 != 0)
        {
            return;
        }
        RaycastHit[] hits = Physics.RaycastAll(transform.position + transform.up, transform.forward, 50);
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.gameObject != this.gameObject)
            {
                if (hit.collider.gameObject.tag == "Enemy" || hit.collider.gameObject.tag == "Player")
                {
                    Shoot();
                    break;
                }
            }
        }
        hits = Physics.RaycastAll(transform.position + transform.up, -transform.forward, 50);
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.gameObject != this.gameObject)
            {
                if (hit.collider.gameObject.tag == "Enemy" || hit.collider.gameObject.tag == "Player")
                {
                    DropGranade();
                    break;
                }
            }
        }
    }
}
