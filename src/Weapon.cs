/*
 * Drives per-frame visibility of a weapon's parts and forwards slash effect calls to a
 * SlashSpawner on the same object. Update shows the sword hilt when the weapon is shrunk on X. It
 * shows cutlery and tableware only while the owner's animator plays one of the camp eating states,
 * then toggles every direct child by whether the weapon is shrunk.
 */
using UnityEngine;
using Quabetro.ShaderBase;
using Game;
using TMPro;
using Object = UnityEngine.Object;

public class Weapon : MonoBehaviour
{
    //--- Field ---
    private bool isHideSize
    {
        // Counts as hidden only when all three local scale axes are at or below 0.1.
        get { return transform.localScale.x <= 0.1f && transform.localScale.y <= 0.1f && transform.localScale.z <= 0.1f; }
    }
    
    private SlashSpawner slashSpawner_;
    private Animator playerAnim_;
    private bool isEat_ = false;
    private bool isFishing_ = false;
    public GameObject SwordHilt_ = null;
    public GameObject Cutlery_ = null;
    public GameObject Tableware_ = null;

    //--- Method ---
    void Start()
    {
        slashSpawner_ = GetComponent<SlashSpawner>();

        if (Cutlery_ != null || Tableware_ != null)
        {
            // The animator is looked up on the grandparent and only when cutlery or tableware is
            // assigned, so that hierarchy must exist in that case.
            playerAnim_ = transform.parent.parent.gameObject.GetComponent<Animator>();
        }
    }

    public void EffectStart(Transform modelCenterTransform)
    {
        if (slashSpawner_ != null)
        {
            slashSpawner_.BindCenter(modelCenterTransform);
            // The center is bound before the slash starts so the spawner has a reference point.
            slashSpawner_.StartSlash(0, false);
        }
    }

    public void EffectEnd()
    {
        if (slashSpawner_ != null)
        {
            slashSpawner_.EndSlash(1f);
        }
    }

    void Update()
    {
        if (SwordHilt_ != null)
        {
            // Only the X scale is checked here, unlike isHideSize, which checks all three axes.
            SwordHilt_.SetActiveEx(transform.localScale.x <= 0.1);
        }
        

        if (Cutlery_ != null || Tableware_ != null)
        {
            if (playerAnim_ != null)
            {
                // Only base layer 0 is checked, and the flag is true only while its current state
                // is one of these four names.
                isEat_ = (playerAnim_.GetCurrentAnimatorStateInfo(0).IsName("CampEat") 
                          || playerAnim_.GetCurrentAnimatorStateInfo(0).IsName("CampEatDelicious")
                          || playerAnim_.GetCurrentAnimatorStateInfo(0).IsName("CampEatDistasteful")
                          || playerAnim_.GetCurrentAnimatorStateInfo(0).IsName("CampEatOrdinary"));
            
                if( Cutlery_ != null )
                {
                    Cutlery_.SetActiveEx(isEat_);
                }

                if (Tableware_ != null)
                {
                    Tableware_.SetActiveEx(isEat_);
                }

            
            }
        }
        

        // This loop runs last, so for any part above that is a direct child, its setting wins for
        // the frame.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActiveEx(!isHideSize);
        }
    }
}
