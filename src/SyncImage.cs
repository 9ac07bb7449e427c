/*
 * Mirrors another Image's sprite and override sprite onto the Image on this object. It copies them
 * once in Awake, then again in any Update where either differs from the last copied value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Imageの同期
/// </summary>
public class SyncImage : MonoBehaviour {

	[Header("同期対象のImageを指定する")]
	/// <summary>同期対象のプロパティ</summary>
	public Image	SyncTargetImage;

	Image	image_;

	Sprite	currentSprite_;
	Sprite	currentOverwriteSprite_;

	/// <summary>
	/// Compares against the cached values, not this Image's own, so a direct change to this Image
	/// stays until the target changes.
	/// </summary>
	bool changeSprite => (currentSprite_ != SyncTargetImage.sprite);
	bool changeOverwriteSprite => (currentOverwriteSprite_ != SyncTargetImage.overrideSprite);

	void Awake ()
	{
		image_ = GetComponent<Image>();

		updateSprite ();
	}

	void updateSprite ()
	{
		currentSprite_				= SyncTargetImage.sprite;
		currentOverwriteSprite_		= SyncTargetImage.overrideSprite;

		image_.sprite				= currentSprite_ ;
		image_.overrideSprite		= currentOverwriteSprite_;
	}

	// Update is called once per frame
	void Update ()
	{
		if ( changeSprite || changeOverwriteSprite )
			updateSprite ();
	}
}
