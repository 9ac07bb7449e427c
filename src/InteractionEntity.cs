/*
 * Marks a spot that a figure can interact with. Awake tags the object, fills the interaction key
 * from the chosen Type and makes sure a small sphere collider exists. It then lifts the object by
 * the collider radius and moves it off the Default layer. Other code reads Info through
 * IInteractionEntity and can swap the key or text at runtime. It can also switch the spot on and
 * off by activating its GameObject, or build a new spot in code with CreateInteractionPoint.
 */
using DG.Tweening;
using UnityEngine;
using UniRx;
using NaughtyAttributes;
using RenriRia;
using Cysharp.Threading.Tasks;
using Game;

public class InteractionEntity : MonoBehaviour, IInteractionEntity
{
    public enum Type
    {
        None = 0,
        OpenDoor = 1,
        Campfire = 2,
        MoveMap = 3,
        LookingRoom = 4,
        OpenTreasureBox = 5,
        TalkToNpc = 6,
        PickUpItem = 7,
        BillBoard = 8,
        StandOnTurret = 9,
        ShootWithTurret = 10,
        DrawWater = 11,
        Fishing = 12,
        Checking = 13,
        HideInMapObject = 14,
        GoThrough = 15,
        ChangeEquipment = 16,
        PartySetting = 17,
        OpenShop = 18,
        MoveToNextFloor = 19,
        RockCrush = 20,
        JumpMove = 21,
        DrinkWater = 22,
        FallInHole = 23,
        ActGimmick = 24,
        SpatialMove = 25,
        AutoActGimmick = 26,
        Climb = 27
    }

    [System.Serializable]
    public struct Info
    {
        // インタラクション判定に使用する文字列
        [Label("インタラクション判定に使用するキー")]
        public string InteractionKey;

        // マップのインデックス
        [Label("マップ情報")]
        public int MapId;

        // インタラクションのテキスト
        [Label("インタラクションテキスト")]
        public string Text;

        // 壁無視処理を行うか
        [Label("キャラとの間に壁があってもインタラクション判定可能にする")]
        public bool IgnoreWall;
    }

    // インタラクションの情報
    public Info EntityInfo;

    /// <summary>
    /// The struct is returned by value, so callers that go through the interface get a copy and
    /// cannot change this entity's Info.
    /// </summary>
    Info IInteractionEntity.EntityInfo => EntityInfo;

    // インタラクションの種類
    [Header("使用するインタラクション\n※ EntityInfo の InteractionKey を使用する場合、「None」を指定してください")]
    public Type InteractionType;

    // 接触判定用コライダ
    private SphereCollider detectionCollider_;

    void Awake()
    {
        // タグの設定
        tag = "InteractionSpot";

        // This runs before the collider setup. With InteractionType None, the key typed in the
        // inspector is kept.
        ChangeInteraction(InteractionType);

        // コライダの取得
        detectionCollider_ = gameObject.GetComponent<SphereCollider>();

        // コライダの初期化
        if( detectionCollider_ == null )
        {
            // A collider is added, with radius 0.1, only when none exists. An existing
            // SphereCollider keeps its own radius.
            detectionCollider_ = gameObject.AddComponent<SphereCollider>();
            detectionCollider_.radius = 0.1f;
        }

        // 座標のセット
        SetPosition( transform.position );

        // Only objects left on the Default layer are moved to PushBox. Any layer chosen on purpose
        // is kept.
        if(LayerMask.LayerToName(gameObject.layer) == "Default")
        {
            gameObject.SetLayer("PushBox");
        }

        MonoSingleton<GameGizmos>.Instance?.AddSurveillanceGameObject(gameObject, "Interaction:" + InteractionType.ToString(), "#006FBF5F", 0.0f, 2f);
    }

    public void SetPosition( Vector3 pos )
    {
        // Lifting by the radius puts the sphere's bottom at the given height. For example, y 0
        // with radius 0.1 places the object at 0.1. The collider must already exist, which Awake
        // ensures.
        pos.y += detectionCollider_.radius;

        transform.position = pos;
    }

    /// <summary>
    /// The key is written from the argument only when this entity's own InteractionType is not
    /// None. The InteractionType field itself is never changed here.
    /// </summary>
    public void ChangeInteraction(Type type)
    {
        // 使用されていなければ、以下の処理をスキップ
        if (InteractionType == Type.None)
            return;

        EntityInfo.InteractionKey = type.ToString();
    }
    public void ChangeInteractionText(string text)
    {
        
        // Null or empty text is ignored, and the previous text stays.
        if (string.IsNullOrEmpty(text))
            return;

        
        EntityInfo.Text = text;
    }

    // インタラクションの制限
    public void DisableInteraction()
    {
        // Deactivating the whole object also turns off its collider, so the spot can no longer be
        // detected.
        gameObject.SetActive( false );
    }

    // インタラクションの許可
    public void EnableInteraction()
    {
        gameObject.SetActive( true );
    }

    /*-----------------------------------------------------*/
    /*  ヘルパー関数                                        */
    /*-----------------------------------------------------*/
    public static InteractionEntity CreateInteractionPoint(Type interactionType, Transform parent = null)
    {
        var instance = new GameObject("InteractionFlag");
        // The object is created inactive, so the added component's Awake waits until
        // SetActive(true) below. By then InteractionType and the parent are already set.
        instance.SetActive(false);

        instance.SetLayer("PushBox", true);

        var interactionEntity = instance.AddComponent<InteractionEntity>();

        interactionEntity.InteractionType = interactionType;

        if(parent)
        {
            instance.transform.SetParent(parent);
        }

        // These are reset after parenting, so the spot sits at the parent's origin. Without a
        // parent, the values are world values.
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localScale = Vector3.one;

        instance.SetActive(true);

        return interactionEntity;
    }
}
