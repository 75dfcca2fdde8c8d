/*
 * Moves speed units a second along its forward. When it enters a Player or Enemy that is not its
 * shooter, it broadcasts OnHitted with its type to that car and destroys itself.
 */
using UnityEngine;

public class ProjectileBehaviour : MonoBehaviour
{
    public GameObject shooter;
    public string type;
    public float speed;

    private void Update()
    {
        transform.position += transform.forward * speed * Time.deltaTime;
    }

    private void OnTriggerEnter(Collider collider)
    {
        GameObject car = collider.gameObject;
        if ((car.tag == "Player" || car.tag == "Enemy") && car != shooter)
        {
            car.BroadcastMessage("OnHitted", type);
            Destroy(gameObject);
        }
    }
}
