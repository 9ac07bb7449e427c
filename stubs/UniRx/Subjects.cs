// Stand-in for UniRx's Unit, Subject<T> and ReactiveProperty<T> (neuecc UniRx), handed on to Rx.NET's subjects.
using System;
using System.Collections.Generic;
using Rx = System.Reactive.Subjects;

namespace UniRx
{
    [Serializable]
    public readonly struct Unit : IEquatable<Unit>
    {
        public static Unit Default => default;
        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
        public override string ToString() => "()";
        public static bool operator ==(Unit a, Unit b) => true;
        public static bool operator !=(Unit a, Unit b) => false;
    }

    public sealed class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        readonly Rx.Subject<T> m_Subject = new Rx.Subject<T>();
        public void OnNext(T value) => m_Subject.OnNext(value);
        public void OnError(Exception error) => m_Subject.OnError(error);
        public void OnCompleted() => m_Subject.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => m_Subject.Subscribe(observer);
        public void Dispose() => m_Subject.Dispose();
    }

    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }

    /// <summary>A value that notifies its changes; a new subscriber gets the current value first.</summary>
    [Serializable]
    public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
    {
        static readonly IEqualityComparer<T> s_Comparer = EqualityComparer<T>.Default;
        [NonSerialized] readonly Rx.Subject<T> m_Changes = new Rx.Subject<T>();
        T m_Value;

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { m_Value = initialValue; }

        public T Value
        {
            get => m_Value;
            set
            {
                if (s_Comparer.Equals(m_Value, value)) return;
                m_Value = value;
                m_Changes.OnNext(value);
            }
        }

        /// <summary>
        /// After Dispose a new subscriber still gets the current value before the completion,
        /// whereas UniRx's property only completes it.
        /// </summary>
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(m_Value);
            return m_Changes.Subscribe(observer);
        }

        public void Dispose()
        {
            m_Changes.OnCompleted();
        }

        public override string ToString() => m_Value == null ? "(null)" : m_Value.ToString();
    }
}
