/*
 * Drives showing and hiding a panel through every AnimatorControler found in its hierarchy. show
 * marks the panel shown, collects the controllers once, activates the object and starts the enter
 * animations. hide starts the exit animations. If no controller has to be waited for, the matching
 * end method runs at once; otherwise a later call to ShowAnimationEnd or HideAnimationEnd is
 * expected. Each end method runs and then clears its stored one-shot callback, and hiding
 * deactivates the object before isShow goes false.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
///     UI基类
/// </summary>
public class BaseUI : MonoBehaviour
{
    [HideInInspector] public bool isShow;
    /// <summary>
    /// True while a show or hide animation is running, from Play...Animation until the matching
    /// ...AnimationEnd.
    /// </summary>
    [HideInInspector] public bool isDelay;
    [HideInInspector] public Transform trans;
    /// <summary>
    /// Built lazily on the first show and reused afterwards, so controllers added to the hierarchy
    /// later are only picked up when testShowAnim rebuilds the list.
    /// </summary>
    protected List<AnimatorControler> AnimatorControlerList;
    private Action hideEvent;
    private Action showEvent;

    /// <summary>
    ///     弹出弹窗
    /// </summary>
    /// <param name="showCompleteEvent">ShowCompleteEvent.</param>
    public virtual void show(Action showCompleteEvent = null)
    {
        isShow = true;
        isDelay = false;
        if (showCompleteEvent != null)
        {
            // A null argument keeps any callback already stored through setShowEvent instead of
            // clearing it.
            showEvent = showCompleteEvent;
        }

        if (trans == null)
        {
            trans = transform;
        }

        if (AnimatorControlerList == null)
        {
            AnimatorControlerList = new List<AnimatorControler>();
            AddAnimatorControlerList(trans);
        }

        // The object must be active before PlayShowAnimation runs, because that method returns
        // early on an inactive object.
        gameObject.SetActive(true);
        PlayShowAnimation();
    }

    /// <summary>
    ///     隐藏弹窗
    /// </summary>
    /// <param name="hideCompleteEvent">HideCompleteEvent.</param>
    public virtual void hide(Action hideCompleteEvent = null)
    {
        if (hideCompleteEvent != null)
        {
            hideEvent = hideCompleteEvent;
        }

        PlayHideAnimation();
    }

    /// <summary>
    ///     播放表现动画
    /// </summary>
    protected virtual void PlayShowAnimation()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        isDelay = true;

        var waitsForAnimation = false;
        for (var i = 0; i < AnimatorControlerList.Count; i++)
        {
            // Controllers with a non-negative enter delay are started and waited on. Controllers
            // with only a non-negative normal delay are started but don't hold the show open.
            // Controllers with both delays negative are skipped.
            if (AnimatorControlerList[i].进场动画延时 >= 0)
            {
                AnimatorControlerList[i].Show();
                waitsForAnimation = true;
            }
            else if (AnimatorControlerList[i].普通动画延时 >= 0)
            {
                AnimatorControlerList[i].Show();
            }
        }

        // This also covers an empty list: with no controllers, ShowAnimationEnd runs immediately.
        if (!waitsForAnimation)
        {
            ShowAnimationEnd();
        }
    }

    /// <summary>
    ///     界面表现动画播放完毕
    /// </summary>
    public virtual void ShowAnimationEnd()
    {
        isDelay = false;
        if (showEvent != null)
        {
            showEvent();
            // Cleared after invoking so the callback fires only once per show.
            showEvent = null;
        }
    }

    /// <summary>
    ///     将动画控制器加入列表
    /// </summary>
    /// <param name="parent">Parent.</param>
    protected void AddAnimatorControlerList(Transform parent)
    {
        // Walks the hierarchy depth-first, each parent before its children, so the list order
        // follows the hierarchy order.
        if (parent.GetComponent<AnimatorControler>())
        {
            AnimatorControlerList.Add(parent.GetComponent<AnimatorControler>());
        }

        for (int i = 0, length = parent.childCount; i < length; i++)
        {
            AddAnimatorControlerList(parent.GetChild(i));
        }
    }

    /// <summary>
    ///     播放退场动画
    /// </summary>
    protected virtual void PlayHideAnimation()
    {
        // On an already inactive object nothing happens: HideAnimationEnd isn't called, isShow
        // stays true and the hide callback stays stored.
        if (!gameObject.activeSelf)
        {
            return;
        }

        isDelay = true;
        var waitsForAnimation = false;
        for (var i = 0; i < AnimatorControlerList.Count; i++)
        {
            if (AnimatorControlerList[i].出场动画延时 >= 0)
            {
                AnimatorControlerList[i].播放出场动画();
                waitsForAnimation = true;
            }
        }

        if (!waitsForAnimation)
        {
            HideAnimationEnd();
        }
    }

    /// <summary>
    ///     退场动画结束
    /// </summary>
    public virtual void HideAnimationEnd()
    {
        isDelay = false;
        // The object is deactivated before the callback runs, but isShow only becomes false after
        // the callback, so the callback still sees isShow as true.
        gameObject.SetActive(false);
        if (hideEvent != null)
        {
            hideEvent();
            hideEvent = null;
        }

        isShow = false;
    }


    /// <summary>
    ///     播放表现动画
    /// </summary>
    public virtual void testShowAnim()
    {
        if (AnimatorControlerList == null)
        {
            AnimatorControlerList = new List<AnimatorControler>();
        }

        // Unlike show, this always rebuilds the controller list from scratch, and it doesn't set
        // isShow.
        AnimatorControlerList.Clear();
        AddAnimatorControlerList(transform);
        gameObject.SetActive(true);
        PlayShowAnimation();
    }

    public virtual void setShowEvent(Action showCompleteEvent)
    {
        showEvent = showCompleteEvent;
    }

    public virtual void setHideEvent(Action hideCompleteEvent)
    {
        hideEvent = hideCompleteEvent;
    }
}
