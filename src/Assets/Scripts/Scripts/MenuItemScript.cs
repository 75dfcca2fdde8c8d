/*
 * Subclasses ButtonScript without adding members, so it behaves as ButtonScript.
 */
using UnityEngine;

public class MenuItemScript : ButtonScript
{ }
