// Stand-in for UniRx's CompositeDisposable, AddTo and the Subscribe(Action...) overloads (UniRx.ObservableExtensions, DisposableExtensions).
using System;
using System.Threading;
using UnityEngine;
using RxExt = System.ObservableExtensions;

namespace UniRx
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => RxExt.Subscribe(source, onNext);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => RxExt.Subscribe(source, onNext, onError);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) => RxExt.Subscribe(source, onNext, onCompleted);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) => RxExt.Subscribe(source, onNext, onError, onCompleted);
    }

    /// <summary>
    /// Only Add and Dispose exist, without the Remove, Clear and Count members of UniRx's
    /// collection.
    /// </summary>
    public sealed class CompositeDisposable : IDisposable
    {
        readonly System.Reactive.Disposables.CompositeDisposable m_Inner = new System.Reactive.Disposables.CompositeDisposable();
        public void Add(IDisposable item) => m_Inner.Add(item);
        public void Dispose() => m_Inner.Dispose();
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        /// <summary>Disposed when the GameObject is destroyed (at once if it already is).</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (!gameObject) { disposable.Dispose(); return disposable; }
            gameObject.m_OnDestroyed += disposable.Dispose;
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (!component) { disposable.Dispose(); return disposable; }
            return disposable.AddTo(component.gameObject);
        }

        public static T AddTo<T>(this T disposable, CancellationToken cancellationToken) where T : IDisposable
        {
            cancellationToken.Register(disposable.Dispose);
            return disposable;
        }
    }
}
