/*
 * Runs a motion test scene. Start sends the map and character prefab lists out through
 * UnityEvents. The UI then calls back into GenerateRoom, GenerateCharacter, SetAnimator and the
 * three SetParam overloads. GenerateCharacter tears down the previous character and runs
 * CreateCharacter, which builds the new one under characterBase, collects its Animator clips by
 * name, publishes the sorted names and finally sets readyCharacter, the flag that gates every path
 * needing the character. Playing a clip builds a fresh PlayableGraph that drives the Animator
 * directly, and Update watches that graph's time to loop, stop or report progress. Update also
 * shows the look-at hit message and turns left clicks into raycast hits with a short-lived blood
 * effect.
 */
using RootMotion.FinalIK;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;
using Zenject;

/// <summary>
/// モーションテスト制御
/// </summary>
public class TestMotion : MonoBehaviour
{
    [Inject]
    private DiContainer container_ = null;

    [Header("MapPrefabs")]
    [SerializeField]
    private List<GameObject> mapPrefabs = new List<GameObject>();

    [Header("CharacterPrefabs")]
    [SerializeField]
    private List<GameObject> characterPrefabs = new List<GameObject>();

    [Header("設定")]
    [SerializeField]
    private GameObject roomBase;
    /// <summary>
    /// Current room instance, parented under roomBase; GenerateRoom destroys it before creating a
    /// replacement.
    /// </summary>
    private GameObject roomObject = null;

    [SerializeField]
    private GameObject characterBase = null;
    /// <summary>
    /// Instance created by CreateCharacter; GenerateCharacter uses its being non-null to decide
    /// whether a teardown is needed.
    /// </summary>
    private GameObject characterObject = null;

    /// <summary>
    /// The child named like the prefab, or the instance itself; the Animator, Rigidbody,
    /// LookAtController and AimController are all looked up here.
    /// </summary>
    private GameObject characterRootObject = null;
    [SerializeField]
    private GameObject lookAtTarget = null;
    [SerializeField]
    private GameObject aimTarget = null;

    [SerializeField]
    private GameObject compass = null;
    [SerializeField]
    private GameObject lookAtHitMessage = null;
    [SerializeField]
    private GameObject effectBlood = null;

    /// <summary>
    /// Set true only as the last step of CreateCharacter and false on teardown; Walk, LookAt, Aim
    /// and the hit message only act while it is true.
    /// </summary>
    private bool readyCharacter = false;
    /// <summary>
    /// Clip name to clip, filled from the Animator's controller; when names repeat, the first clip
    /// is kept.
    /// </summary>
    private Dictionary<string, AnimationClip> animations = new Dictionary<string, AnimationClip>();
    /// <summary>
    /// Speed applied to the graph root when playing or resuming, and changed live by the "Speed"
    /// parameter.
    /// </summary>
    private float animetionPlaySpeed = 1.0f;
    private readonly int IdWalk = UnityEngine.Animator.StringToHash("Walk");

    /// <summary>
    /// Changed only through the "LookAt" parameter while a character is ready; Update combines it
    /// with the other conditions for the hit message.
    /// </summary>
    private bool activeLookAtFlag_ = false;

    /// <summary>
    /// Multiplier on the ray direction for both hit calls in Update.
    /// </summary>
    public float HIT_FORCE = 1.0f;

    // AnimatorをPlayableを使って再生
    private PlayableGraph graph;
    /// <summary>
    /// Taken from characterRootObject; it receives the graph output and the "Walk" float, so both
    /// need a character to exist.
    /// </summary>
    private Animator animator = null;
    /// <summary>
    /// Key into animations picked by SetAnimator; PlayGraph indexes with it directly, so PlayAnim
    /// checks it first.
    /// </summary>
    private string svAnimatorName = null;
    /// <summary>
    /// Cached from the selected clip at PlayAnim; Update and PauseAnim compare graph time with it
    /// to detect the end.
    /// </summary>
    float animetionLength = 0.0f;
    float animetionFrameRate = 0.0f;
    /// <summary>
    /// Set by the "Loop" flag; at clip end, true restarts the clip and false freezes it.
    /// </summary>
    bool animeLoop = false;

    [SerializeField]
    private TestMotionAnimationPlayerPanel testMotionAnimationPlayerPanel;
    private void SetMessage(string text) => testMotionAnimationPlayerPanel.SetText(text);

    #region 外部可読

    /// <summary>
    /// Animatorのセット
    /// </summary>
    [Serializable]
    private class CallSetAnimator : UnityEngine.Events.UnityEvent<List<string>> { }
    /// <summary>
    /// Receives the clip name list, always headed by the "----" entry; on teardown it gets that
    /// entry alone.
    /// </summary>
    [SerializeField]
    private CallSetAnimator setAnimator = null;

    /// <summary>
    /// ドロップダウンリストの設定Event
    /// </summary>
    [Serializable]
    private class DropDownListEvent : UnityEngine.Events.UnityEvent<List<GameObject>> { }
    /// <summary>
    /// Each list event is invoked once in Start with the matching prefab list.
    /// </summary>
    [SerializeField]
    private DropDownListEvent roomDropDownListEvent = null;

    [SerializeField]
    private DropDownListEvent characterDropDownListEvent = null;

    #endregion

    /// <summary>
    /// Gravity is turned on at the end of CreateCharacter; the field is cleared on teardown.
    /// </summary>
    private Rigidbody rigidbody_;

    /// <summary>
    /// 開始処理
    /// </summary>
    private void Start()
    {
        roomDropDownListEvent.Invoke(mapPrefabs);
        characterDropDownListEvent.Invoke(characterPrefabs);
    }

    private void OnDestroy()
    {
        // The graph field is a default struct until the first PlayGraph, so only a created graph
        // is destroyed here.
        if (graph.IsValid())
        {
            graph.Destroy();
        }
    }

    /// <summary>
    /// アップデート処理
    /// </summary>
    private void Update()
    {
        // Any exception from the graph readout is swallowed, so the look-at and click handling
        // below still run every frame.
        try
        {
            if (graph.IsPlaying())
            {
                double time = graph.GetRootPlayable(0).GetTime();
                if (time >= animetionLength)
                {
                    // Looping restarts by resetting the character pose and rebuilding the graph,
                    // whose new root starts again at time zero.
                    if (animeLoop)
                    {
                        ResetCharacterPosition();
                        PlayGraph();
                    }
                    else
                    {
                        // Without looping, the shown time is clamped and speed set to 0; the graph
                        // still counts as playing, but time stops at the end.
                        time = animetionLength;
                        graph.GetRootPlayable(0).SetSpeed(0);
                    }
                }

                // Fraction of the clip played, e.g. time 1.5 and length 2.0 give 0.75, shown as
                // "1.50 / 2.00 = 0.75".
                double frame = (time / animetionLength) % 1.0;
                if (frame == 0 && time > 0)
                {
                    frame = animetionPlaySpeed;
                }

                SetMessage($"{time:F2} / {animetionLength:F2} = {frame:F2}");
            }
        }
        catch { }

        // The message needs look-at enabled, a ready character, an existing root and a target that
        // is active in the hierarchy.
        bool lookAtHitState = activeLookAtFlag_ &
            readyCharacter &&
            characterRootObject &&
            lookAtTarget &&
            lookAtTarget.activeInHierarchy;

        if (lookAtHitState)
        {
            // 視野角チェック
            if (characterRootObject)
            {
                // The 60 degree limit only applies when the root has a LookAtController; without
                // one the message stays shown.
                var lookController = characterRootObject.GetComponent<LookAtController>();
                if (lookController)
                {
                    // 角度の絶対値が60度より大きい場合は表示しない
                    if (Mathf.Abs(lookController.TargetAngle) > 60.0f)
                    {
                        lookAtHitState = false;
                    }
                }
            }
        }

        lookAtHitMessage.SetActive(lookAtHitState);

        // 攻撃当たり判定
        if (Input.GetMouseButtonDown(0))
        {
            // A left click casts a ray from the main camera through the cursor, up to 100 units.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit result = new RaycastHit();
            // (0 << 0) adds no bits, so only layer 21 is tested.
            var mask = (1 << 21) | (0 << 0);

            if (Physics.Raycast(ray, out result, 100, mask))
            {
                // The HitReaction is searched under characterBase, where CreateCharacter parents
                // the character.
                HitReaction reaction = characterBase.GetComponentInChildren<HitReaction>();
                if (reaction)
                {
                    reaction.Hit(result.collider, ray.direction * HIT_FORCE, result.point);
                }
                var r = result.collider.attachedRigidbody.GetComponent<RootMotion.Dynamics.MuscleCollisionBroadcaster>();
                if (r != null)
                {
                    // The broadcaster on the hit collider's attached rigidbody gets 15 and the
                    // same scaled force at the hit point.
                    r.Hit(15.0f, ray.direction * HIT_FORCE, result.point);
                }
                // 血しぶき
                GameObject blood = GameObject.Instantiate(effectBlood);
                // The effect is placed unparented at the hit point and turned so that this
                // object's forward maps onto the surface normal; the added timer removes it after
                // about one second.
                blood.transform.parent = null;
                blood.transform.position = result.point;
                blood.transform.rotation = Quaternion.FromToRotation(transform.forward, result.normal);
                TestMotionAutoDestroy timer = blood.AddComponent(typeof(TestMotionAutoDestroy)) as TestMotionAutoDestroy;
                timer.life = 1.0f;
            }
        }
    }

    /// <summary>
    /// リセットする
    /// </summary>
    public void Reset()
    {
        // Also called at the start of CreateCharacter, so each new character starts from the
        // initial room and base poses.
        ResetRoomPosition();
        ResetCharacterPosition();
    }

    /// <summary>
    /// レベルをリセットする
    /// </summary>
    private void ResetRoomPosition()
    {
        roomBase.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
    }

    /// <summary>
    /// キャラクタをリセットする
    /// </summary>
    private void ResetCharacterPosition()
    {
        // The base goes to (0, 2, 0), and the root, if any, is put back at the world origin with
        // no rotation.
        characterBase.transform.SetPositionAndRotation(new Vector3(0.0f, 2.0f, 0.0f), Quaternion.identity);
        
        if (characterRootObject != null)
            characterRootObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
    }

    /// <summary>
    /// Room作成
    /// </summary>
    public void GenerateRoom(GameObject target)
    {
        // The previous room is removed first; passing null only clears it.
        if (roomObject != null)
        {
            roomObject.Destroy();
            roomObject = null;
        }

        if (target != null)
        {
            // room作成
            roomObject = GameObject.Instantiate(target);
            roomObject.transform.SetParent(roomBase.transform);
            
            // Only a direct child named "Yuka" is found; if it exists it is put on the layer named
            // "Field".
            var TgtObj = roomObject.transform.Find("Yuka");
            if (TgtObj)
            {
                TgtObj.gameObject.SetLayer(LayerMask.NameToLayer("Field"));
            }
        }
    }

    /// <summary>
    /// Character作成
    /// </summary>
    public void GenerateCharacter(GameObject target)
    {
        // Teardown drops readyCharacter and clears the clip table, so parameter and play paths
        // stop using the old character, and the UI list shrinks to the placeholder.
        if (characterObject != null)
        {
            rigidbody_ = null;
            characterObject.Destroy();
            characterObject = null;
            readyCharacter = false;
            animations.Clear();

            // Animatorリストを初期化
            List<String> animatorNames = new List<string>();
            animatorNames.Add("----");
            setAnimator.Invoke(animatorNames);
        }

        if (target != null)
        {
            // CreateCharacter contains no await, so it runs to completion before this call
            // returns.
            CreateCharacter(target).Forget();
        }
    }

    /// <summary>
    /// 再生するAnimator名をセットする
    /// </summary>
    public void SetAnimator(string name)
    {
        // Only stored; it takes effect on the next "PlayAnim".
        svAnimatorName = name;
    }

    /// <summary>
    /// パラメータをセットする
    /// </summary>
    public void SetParam(Tuple<string, float> param)
    {
        // Names that match no case are ignored.
        switch (param.Item1)
        {
            case "LookAtTargetZ":
                // Only the world z changes; x and y are kept.
                lookAtTarget.transform.SetPosition(new Vector3(lookAtTarget.transform.position.x, lookAtTarget.transform.position.y, param.Item2));
                break;

            case "AimTargetZ":
                aimTarget.transform.SetPosition(new Vector3(aimTarget.transform.position.x, aimTarget.transform.position.y, param.Item2));
                break;

            case "Walk":
                // Skipped until a character is ready, because animator is null before that.
                if (readyCharacter)
                {
                    animator.SetFloat(param.Item1, param.Item2);
                }
                break;

            case "Speed":
                {
                    // The speed is always stored but applied live only to a running graph (speed >
                    // 0); a paused or ended graph picks it up on resume.
                    animetionPlaySpeed = param.Item2;
                    if (graph.IsValid() && graph.GetRootPlayable(0).GetSpeed() > 0)
                    {
                        graph.GetRootPlayable(0).SetSpeed(animetionPlaySpeed);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// フラグのパラメータをセットする
    /// </summary>
    public void SetParam(Tuple<string, bool> param)
    {
        switch (param.Item1)
        {
            case "ShowTarget":
                // Both targets toggle together; hiding lookAtTarget also hides the hit message
                // through Update's activeInHierarchy check.
                lookAtTarget.SetActive(param.Item2);
                aimTarget.SetActive(param.Item2);
                break;

            case "ShowCompass":
                compass.SetActive(param.Item2);
                break;

            case "LookAt":
                if (readyCharacter)
                {
                    // Before a character is ready the request is ignored and the flag keeps its
                    // value; otherwise the controller follows the target, or gets null when
                    // disabled.
                    activeLookAtFlag_ = param.Item2;
                    var lookController = characterRootObject.GetComponent<LookAtController>();
                    if (lookController != null)
                    {
                        lookController.target = param.Item2 ? lookAtTarget.transform : null;
                    }
                }
                break;

            case "Aim":
                if (readyCharacter)
                {
                    var aimController = characterRootObject.GetComponent<AimController>();
                    if (aimController != null)
                    {
                        // Aim works like LookAt but changes no flag.
                        aimController.target = param.Item2 ? aimTarget.transform : null;
                    }
                }
                break;

            case "Loop":
                animeLoop = param.Item2;
                break;
        }
    }

    /// <summary>
    /// アニメーション操作のコマンドを実行する
    /// </summary>
    public void SetParam(string value)
    {
        switch (value)
        {
            // アニメーション再生
            case "PlayAnim":
                // Length and frame rate are cached before the graph is rebuilt, so Update measures
                // against the clip just chosen.
                if (!String.IsNullOrEmpty(svAnimatorName) && animations.ContainsKey(svAnimatorName))
                {
                    animetionLength = animations[svAnimatorName].length;
                    animetionFrameRate = animations[svAnimatorName].frameRate;
                    PlayGraph();
                }
                break;

            // アニメーション停止
            case "StopAnim":
                if (graph.IsValid())
                {
                    // After Stop the graph is no longer playing, so Update stops refreshing the
                    // message; the next "PlayAnim" rebuilds the graph anyway.
                    graph.Stop();
                }
                break;

            // アニメーションポーズ
            case "PauseAnim":
                if (graph.IsValid())
                {
                    // Pause toggles through the root's speed rather than stopping the graph, so
                    // the current time is kept.
                    if (graph.GetRootPlayable(0).GetSpeed() > 0)
                    {
                        graph.GetRootPlayable(0).SetSpeed(0);
                    }
                    else
                    {
                        Playable root = graph.GetRootPlayable(0);
                        double time = root.GetTime();
                        // When resuming a finished clip that does not loop, the speed stays 0 so
                        // it cannot run past its end.
                        if (!animeLoop && time >= animetionLength)
                        {
                            graph.GetRootPlayable(0).SetSpeed(0);
                        }
                        else
                        {
                            graph.GetRootPlayable(0).SetSpeed(animetionPlaySpeed);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 再生する
    /// </summary>
    private void PlayGraph()
    {
        // Each play destroys the old graph and builds a new one, which is also how looping
        // restarts from time zero; animator and svAnimatorName must already be valid.
        if (graph.IsValid())
        {
            graph.Destroy();
        }

        graph = PlayableGraph.Create();
        // Graph time follows game time, so it is also scaled by Time.timeScale.
        graph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);
        var output = AnimationPlayableOutput.Create(graph, "output", animator);
        var playable = AnimationClipPlayable.Create(graph, animations[svAnimatorName]);
        output.SetSourcePlayable(playable);
        // The clip playable is the only root, so index 0 is the clip, and its speed is set before
        // playing.
        graph.GetRootPlayable(0).SetSpeed(animetionPlaySpeed);
        graph.Play();
    }

    /// <summary>
    /// キャラクタを作成する
    /// </summary>
    private async Cysharp.Threading.Tasks.UniTaskVoid CreateCharacter(GameObject target)
    {
        // Room and base go back to their initial poses before the new instance is created.
        this.Reset();

        // みためチェックの位置
        characterObject = GameObject.Instantiate(target);
        characterObject.transform.SetPositionAndRotation(new Vector3(0.0f, 2.0f, 0.0f), Quaternion.identity);
        // Removes the suffix Unity adds to instantiated names, so the instance carries the
        // prefab's name.
        characterObject.name = characterObject.name.Replace("(Clone)", "");

        // ルートオブジェクト取得
        var characterTransform = characterObject.transform.Find(target.name);
        // Uses the direct child named like the prefab if there is one, otherwise the instance
        // itself.
        characterRootObject = characterTransform ? characterTransform.gameObject : characterObject;

        // プレハブからコンポーネント削除
        Destroy(characterRootObject.GetComponent<Figure>());
        // Every FigureCommandResponseHandler on the root is removed, not just the first.
        foreach (var c in characterRootObject.GetComponents<FigureCommandResponseHandler>())
        {
            Destroy(c);
        }

        // 爆破コライダを非表示
        foreach (var child in characterRootObject.GetComponentsInChildren<Transform>())
        {
            // Only active descendants are visited; those whose names end in "HitBox" are
            // deactivated.
            if (child.name.EndsWith("HitBox"))
            {
                child.gameObject.SetActive(false);
            }
        }

        // 目玉をHeadの子にする（視線追跡用）
        if (characterRootObject.TryGetComponent(out LookAtIK lookAtIK))
        {
            // The eyes are moved only when the root has a LookAtIK and a "Head" is found; each eye
            // is handled on its own.
            GameObject rightEyeParent = characterRootObject.FindByName("RightEye");
            GameObject leftEyeParent = characterRootObject.FindByName("LeftEye");
            if (rightEyeParent || leftEyeParent)
            {
                GameObject headRootObject = characterRootObject.FindByName("Head");
                if (headRootObject)
                {
                    if (rightEyeParent)
                    {
                        rightEyeParent.transform.SetParent(headRootObject.transform);
                    }
                    if (leftEyeParent)
                    {
                        leftEyeParent.transform.SetParent(headRootObject.transform);
                    }
                }
            }
        }

        // キャラクタベースを追加
        characterRootObject.AddComponent<TestMotionCharacterBase>();

        // 入力情報作成。
        TestMotionJoypad joypad = characterRootObject.AddComponent<TestMotionJoypad>();
        // The joypad uses Type3 and reports to this GameObject.
        joypad.ControllerType = TestMotionJoypad.ControllType.Type3;
        joypad.ParentObject = this.gameObject;
        joypad.enabled = true;

        // キャラクター情報登録
        animator = characterRootObject.GetComponent<Animator>();
        // The clip table is rebuilt from scratch; a controller can list the same clip more than
        // once, so repeated names are skipped.
        animations.Clear();

        RuntimeAnimatorController controller = animator.runtimeAnimatorController;
        if (controller != null)
        {
            foreach (AnimationClip anim in controller.animationClips)
            {
                if (animations.ContainsKey(anim.name))
                {
                    continue;
                }
                animations.Add(anim.name, anim);
            }
        }

        // Animatorリストを取得
        List<String> animatorNames = new List<String>(animations.Keys.OrderBy(a => a).ToList());
        // Names are published sorted, with the placeholder at index 0.
        animatorNames.Insert(0, "----");
        setAnimator.Invoke(animatorNames);

        // 親子関係をセット
        characterObject.transform.SetParent(characterBase.transform);

        // 武器情報を裏ボーンのHandMsLeft/HandMsRightにセットしてやら無いと武器が保持しているコライダチェックがチェックされ
        // MuscleやRagdollが正常に動かない
        if (characterRootObject.TryGetComponent(out LookAtIK lookAtIk) && lookAtIk.solver.spine.Length > 0)
        {
            // This runs only when the LookAtIK solver has spine bones; the left weapon root must
            // be a direct child of the root.
            GameObject leftParent = characterRootObject.transform.gameObject.FindByName("HandMsLeft");
            if (leftParent)
            {
                var weaponRootObject = characterRootObject.transform.Find("LeftWeaponRoot");
                if (weaponRootObject)
                {
                    weaponRootObject.SetParent(leftParent.transform);
                }
            }

            GameObject rightParent = characterRootObject.transform.gameObject.FindByName("HandMsRight");
            if (rightParent)
            {
                // WeaponRoot is preferred, and RightWeaponRoot is used only when it is missing.
                var weaponRootObject = characterRootObject.transform.Find("WeaponRoot");
                if (!weaponRootObject)
                {
                    weaponRootObject = characterRootObject.transform.Find("RightWeaponRoot");
                }
                if (weaponRootObject)
                {
                    weaponRootObject.SetParent(rightParent.transform);
                }
            }
        }

        // The root must have a Rigidbody; the ready flag is set last so the gated paths see a
        // fully built character.
        rigidbody_ = characterRootObject.GetComponent<Rigidbody>();
        rigidbody_.useGravity = true;
        readyCharacter = true;
    }

    /// <summary>
    /// Animator.Update(0) applies Play at once, so the state info read next belongs to the new
    /// state and its length sets the wait.
    /// </summary>
    private IEnumerator WaitAnimationImpl(string name)
    {
        animator.Play(name);
        animator.Update(0f);
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        Debug.Log($"name:`{name}` length:{stateInfo.length}");
        yield return new WaitForSeconds(stateInfo.length);
    }
}
