/*
 * Scroll view base that publishes values of T through a replaceable reactive property, leaves
 * click handling to subclasses, and shows or hides itself by toggling its GameObject.
 */
using System;
using UnityEngine;
using UniRx;
using Scrmizu;

public abstract class InfiniteScrollRectWithUniRx<T> : InfiniteScrollRect where T :class
{
    public IObservable<T> ResponseHandler => property_;
    protected ReactiveProperty<T> property_ = new ReactiveProperty<T>();

    /// <summary>
    /// Subscribers to the old property stay attached to the disposed one, so they must read
    /// ResponseHandler again to get the new stream.
    /// </summary>
    public void DisposeAndReset()
    {
        property_.Dispose();
        property_ = new ReactiveProperty<T>();
    }

    public abstract void OnClick(GameObject g);

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }
    
    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
