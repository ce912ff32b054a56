/*
 * Plays the wobble sound only while the menu is at the shop, using the UI manager found by tag in
 * Start.
 */
using UnityEngine;
using UnityEngine.Playables;

public class ShopAnimator : MonoBehaviour
{
    MenuUIManager menuUi;
    
    public MenuManager menuMan;

    private void Start()
    {
        menuUi = GameObject.FindGameObjectWithTag("UI").GetComponent<MenuUIManager>();
    }

    public void Wobble()
    {
        if (menuMan.AtShop)
        {
            menuUi.WobbleSound();
        }
    }
}
