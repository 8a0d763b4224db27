/*
 * Entry for one resolution in a list: Init stores an index and label, a click forwards that index
 * to PlayerUIController and the parent PlayerResolutionSelection2D, and Select or Deselect
 * recolors the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerResolutionSelectItem : MonoBehaviour
{
    /// <summary>
    /// A value of -1 marks an item with no index yet, and OnClick ignores clicks until Init sets
    /// one.
    /// </summary>
    public int resIndex = -1;

    Text text;

    PlayerResolutionSelection2D selection;

    Button button;

    void Start()
    {
        text = GetComponentInChildren<Text>(true);
        selection = GetComponentsInParent<PlayerResolutionSelection2D>(true)[0];
        button = GetComponent<Button>();

        // Check can run Start again, so clearing listeners first stops OnClick from being
        // registered twice.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnClick);
    }

    public void Init(string displayName, int resIdx)
    {
        resIndex = resIdx;
        Check();
        text.text = displayName;
    }

    void Check()
    {
        if (text == null || selection == null)
            Start();
    }


    public void OnClick()
    {
        Check();
        
        if (resIndex != -1)
        {
            PlayerUIController.instance.ChangeVideoResolution(resIndex);
            selection.OnResolutionSelected(resIndex);
        }
    }


    public void Select()
    {
        Check();
        
        text.color = selection.selectionTextColor;
    }

    public void Deselect()
    {
        Check();
		
        text.color = Color.white;
    }
}
