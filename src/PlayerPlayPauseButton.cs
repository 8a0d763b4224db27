/*
 * Play/pause button that forwards clicks to PlayerUIController and swaps its image between two
 * assigned sprites.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PlayerPlayPauseButton : MonoBehaviour
{

    Button button;

    public Sprite playSprite, pauseSprite;


    void Awake()
    {
        button = GetComponent<Button>();
        button.image.sprite = playSprite;
    }


    public void OnClick()
    {
        PlayerUIController.instance.PlayPauseButtonClick();
    }

    public void SetPlaySprite()
    {
        // The sprite setters may be called before Awake has run, so Awake is called first to fetch
        // the Button.
        if (button == null)
            Awake();

        button.image.sprite = playSprite;
    }

    public void SetPauseSprite()
    {
        if (button == null)
            Awake();

        button.image.sprite = pauseSprite;
    }
}
