/*
 * Story view whose Init, OnEnter and OnExit are all empty, so nothing runs in them.
 */
using UnityEngine;

public class NextAppStoryViewController : BaseView
{
    public void Init()
    {

    }

    public void OnEnter()
    {

    }

    public void OnExit()
    {

    }

}
