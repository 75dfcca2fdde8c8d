/*
 * Gives a car limited bullets and grenades, refilled at start and whenever an OnLapComplete
 * message arrives. Shoot and DropGranade, called by subclasses, each spend one round and start a
 * 0.5 second cooldown that Update counts down, so subclass Updates must call base.Update. A hit
 * message spins the car for a number of frames based on its speed.
 */
using UnityEngine;

public class FighterBehaviour : MonoBehaviour
{
    public int maxGranades;
    private int granades;
    public GameObject granade;
    private float granadeHeat = 0.0f;

    public int maxBullets;
    private int bullets;
    public GameObject bullet;
    private float bulletHeat = 0.0f;

    private void Start()
    {
        ResetArmory();
    }

    public int GetGranades()
    {
        return granades;
    }

    public int GetBullets()
    {
        return bullets;
    }

    private void OnLapComplete()
    {
        ResetArmory();
    }

    public void ResetArmory()
    {
        granades = maxGranades;
        bullets = maxBullets;
    }

    protected void Update()
    {
        granadeHeat -= Time.deltaTime;
        bulletHeat -= Time.deltaTime;
    }

    protected void Shoot()
    {
        if (bullets > 0 && bulletHeat <= 0)
        {
            bullets--;
            bulletHeat = 0.5f;
            StartCoroutine(ShootSequence());
        }
    }

    private System.Collections.IEnumerator ShootSequence()
    {
        gameObject.BroadcastMessage("OnShoot");

        // The bullet spawns 0.3 seconds after OnShoot is broadcast, offset 1.5 up and 0.5 along
        // world z.
        yield return new WaitForSeconds(0.3f);
        CreateProjectile(bullet, new Vector3(0, 1.5f, 0.5f));
    }

    protected void DropGranade()
    {
        if (granades > 0 && granadeHeat <= 0)
        {
            granades--;
            granadeHeat = 0.5f;
            gameObject.BroadcastMessage("OnDropBomb");

            GameObject bomb = CreateProjectile(granade, new Vector3(0, 0, 0));
            // The grenade spawns at the car, then moves to the first hit within 15 units below on
            // an object named Floor; without such a hit it stays at the car.
            RaycastHit[] hits = Physics.RaycastAll(gameObject.transform.position, -gameObject.transform.up, 15);
            foreach (var h in hits)
            {
                if (h.transform.gameObject.name == "Floor")
                {
                    bomb.transform.localPosition = h.point;
                    break;
                }
            }
        }
    }

    private GameObject CreateProjectile(GameObject projectile, Vector3 move)
    {
        float angle = transform.rotation.eulerAngles.y;
        // Projectiles take only the car's yaw, so pitch and roll do not aim them.
        GameObject instance = Instantiate(projectile, transform.position + move, Quaternion.Euler(0, angle, 0)) as GameObject;
        ProjectileBehaviour projectileBehaviour = instance.GetComponent(typeof(ProjectileBehaviour)) as ProjectileBehaviour;
        projectileBehaviour.shooter = gameObject;
        return instance;
    }

    void OnHitted(string type)
    {
        print(gameObject.name + "was hitted");
        // The number of spin frames comes from speed, with a minimum of 1, so speed 4.5 runs 5
        // frames. The direction follows the current yaw spin, and Mathf.Sign returns 1 for 0.
        StartCoroutine( SpinSequence( Mathf.Max(1f, rigidbody.velocity.magnitude), Mathf.Sign(rigidbody.angularVelocity.y) ) );
    }

    private System.Collections.IEnumerator SpinSequence(float intensity, float direction)
    {
        int i = 0;
        while (i < intensity)
        {
            yield return new WaitForEndOfFrame();
            rigidbody.AddTorque(new Vector3(0, 100 * direction, 0) * Time.deltaTime, ForceMode.VelocityChange);
            i++;
        }
    }
}
