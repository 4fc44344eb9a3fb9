/*
 * Map menu handling. Menu clicks are routed so that only RESET acts, forwarding to the map view
 * controller. The more-games button forwards MOREGAME to menuKit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using WFrame;

public class MapUIController : MonoBehaviour
{
    public MenuKit menuKit;

    void Awake()
    {
        // Removing the handler before adding it keeps exactly one subscription.
        menuKit.clickItemHandler -= OnClickMenuItem;
        menuKit.clickItemHandler += OnClickMenuItem;
    }

    public void Init()
    {

    }

    public IEnumerator ShowUI()
    {
        // MapManager starts this after loading. It only waits 0.1 s.
        yield return new WaitForSeconds(.1f);
    }

    private void OnClickMenuItem(MenuType type)
    {
        switch (type)
        {
            case MenuType.RESET:
                MapManager.Instance.viewController.OnClickResetMenuItem();
                break;
        }
    }

    public void OnClickMoregame()
    {
        Debug.Log("CCC");
        menuKit.OnClickItem(MenuType.MOREGAME);
    }
}
