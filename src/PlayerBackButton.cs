/*
 * Click handler that calls BackToNativeUI on the shared Manager instance.
 */
using UnityEngine;

public class PlayerBackButton : MonoBehaviour
{
    public void OnClick()
    {
        Manager.instance.BackToNativeUI();
    }
}
