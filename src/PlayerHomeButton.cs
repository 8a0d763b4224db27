/*
 * MonoBehaviour exposing a public OnClick method for wiring to UI events.
 */
using UnityEngine;

public class PlayerHomeButton : MonoBehaviour
{
    public void OnClick()
    {
    }
}
