/*
 * Writes each string from an observable into this object's TextMeshPro text. SetObserver drops the
 * first skip values and replaces any previous subscription.
 */
using System;
using UnityEngine;
using TMPro;
using UniRx;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TextIndicator : MonoBehaviourEx {

    private TextMeshProUGUI tmp_;
    private IDisposable subscription_;

    protected void Awake()
    {
		tmp_ = GetComponent<TextMeshProUGUI>();
	}

    public void SetObserver(IObservable<string> onValueChanged, int skip = 0)
    {
        subscription_?.Dispose();
        subscription_ = onValueChanged.Skip(skip).Subscribe(v => tmp_.SetText(v)).AddTo(this);
    }
}
