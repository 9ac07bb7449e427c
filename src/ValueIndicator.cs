/*
 * Base class for text indicators that write getValue of the assigned source into Value every
 * frame. Updates are skipped while the source is null or syncing is off, which SetSource, Resume
 * and Suspend control.
 */
using System;
using UnityEngine;
using TMPro;
using UniRx;

public abstract class ValueIndicator<T> : MonoBehaviourEx, IValueNotifier<T>
	where T : UnityEngine.Object
{
	public TextMeshProUGUI	Value;

	bool enabled_ {get;set;} = true;

	private T source_;

	protected abstract string getValue ( T source );

	void Update ()
	{
		if (( source_ == null ) || ( ! enabled_))
			return;

		Value.text = getValue ( source_ );
	}

	public void SetSource ( T source, bool sync = true)
	{
		source_ = source;
		enabled_ = sync;
	}

	public void Resume ()
	{
		enabled_ = true;
	}

	public void Suspend ()
	{
		enabled_ = false;
	}
}
