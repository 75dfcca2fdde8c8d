/*
 * Turns a GUI texture into a button. Engine mouse events, or the first touch polled in Update,
 * swap between the regular and over textures. They also forward onMouseOver, onMouseOut,
 * onMouseDown, onMouseUp and onClick to listener, passing data, or the button's own object when
 * data is empty. Release also plays any attached audio, asks the main camera to fade to level and
 * opens link. The static activeButton is shared by all buttons and remembers the last pressed one.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour
{
	public Texture regular;
	public Texture over;

	public GameObject listener;
	public string data;

	public string link;
	public string level;

	/// <summary>
	/// Shared across every button so that a new touch press can send OnMouseExit to the previously
	/// pressed button, restoring its regular texture.
	/// </summary>
	private static GameObject activeButton;

	private bool isOver;

	private void Update() {
		if(Input.touchCount >= 1){
	
			Touch touch = Input.touches[0];
			// A touch counts only while it lies over this texture and the texture is enabled, so
			// hidden buttons ignore touches.
			bool isTouched = guiTexture.HitTest(touch.position) && guiTexture.enabled;
			if(isTouched != isOver && isTouched){
				// Began presses this button and releases the previous one; Ended over the button
				// performs the full release path in OnMouseUp.
				if(touch.phase == TouchPhase.Began){
					if(activeButton){
						activeButton.SendMessage("OnMouseExit");
					}
					OnMouseDown();
					activeButton = gameObject;
				}
				else if(touch.phase == TouchPhase.Ended){
					OnMouseUp();
					isOver = false;
				}
			}
		}
		
	}

	private void OnMouseEnter ()
	{
		guiTexture.texture = over;
		if(listener != null){
			if(data != string.Empty){
				listener.SendMessage("onMouseOver", data, SendMessageOptions.DontRequireReceiver);
			}
			else{
				listener.SendMessage("onMouseOver", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void OnMouseExit ()
	{
		guiTexture.texture = regular;
		if(listener != null){
			if(data != string.Empty){
				listener.SendMessage("onMouseOut", data, SendMessageOptions.DontRequireReceiver);
			}
			else{
				listener.SendMessage("onMouseOut", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	protected void OnMouseDown ()
	{
		guiTexture.texture = over;
		if(listener != null){
			if(data != string.Empty){
				listener.SendMessage("onMouseDown", data, SendMessageOptions.DontRequireReceiver);
			}
			else{
				listener.SendMessage("onMouseDown", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Release is where the button acts; mouse-up and touch-end both reach it.
	/// </summary>
	protected void OnMouseUp ()
	{
		guiTexture.texture = regular;
		if(audio){
			audio.Play();
		}
		if(listener != null){
			if(data != string.Empty){
				listener.SendMessage("onMouseUp", data, SendMessageOptions.DontRequireReceiver);
				listener.SendMessage("onClick", data, SendMessageOptions.DontRequireReceiver);
			}
			else{
				listener.SendMessage("onMouseUp", gameObject, SendMessageOptions.DontRequireReceiver);
				listener.SendMessage("onClick", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		// Empty fields are skipped; a set level goes to the main camera's fadeOutAndLoadLevel
		// handler, which FadeInOut provides.
		if(level != string.Empty){
			Camera.main.SendMessage("fadeOutAndLoadLevel", level);
		}
		if(link != string.Empty){
			Application.OpenURL(link);
		}
	}
}
