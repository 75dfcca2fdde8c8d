/*
 * Start removes the appStore and android objects and points the help button at Help_iOS. Escape
 * quits, and a click on the object named OpenFeint sends LaunchDashboard to this object.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour
{
    public GameObject appStore, android, openFeint;
    public ButtonScript help;

    private void Start()
    {
        Object.Destroy(appStore);
        Object.Destroy(android);
        help.level = "Help_iOS";
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    void onClick(GameObject click)
    {
        if (click.name == "OpenFeint")
        {
            Debug.Log("Opening Dashboard");
            gameObject.SendMessage("LaunchDashboard");
        }
    }
}
