/*
 * Debug rig for walk and run animation: PageUp and PageDown step a speed value by 0.1 between 0
 * and 3, which is shown on text and sent to the Animator's Walk float, and axis input turns the
 * body. Footstep calls queue commands that LateUpdate replays, logging and drawing a downward ray
 * from a marker placed at the centre of each FootGroundContact-tagged child, but only when the
 * step's name matches the current speed band. Start builds those markers once.
 */
using RLD;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// 歩行/走行の速度を切り替え、左右足の接地オブジェクトをデバッグ表示する
/// </summary>
public class TestWalkAndRun : MonoBehaviour
{
	
	[SerializeField]
	private TMP_Text text;

	private const float AdjustmentDistance = 0.1f;

	private const float SearchDistance = 0.5f;

	private Animator animator;

	/// <summary>
	/// Keyed by the tagged child's name; only entries named LeftFootGroundContact or
	/// RightFootGroundContact are looked up by the footstep commands.
	/// </summary>
	private Dictionary<string, GameObject> FootGroundContactObjects;

	private float inputMovePower = 0.0f;

	private int animatorParamWalkId;
	private float animatorParamWalk;


	/// <summary>
	/// Filled by the footstep methods and drained in LateUpdate, after Update has set
	/// animatorParamWalk for the frame.
	/// </summary>
	private Queue<FootstepCommand> footstepCommands = new Queue<FootstepCommand>();

	private void playSe() { }
	
	private void activeSkill() { }

	private void playLeftFootstep(string stringParam) => footstepCommands.Enqueue(new FootstepCommand(stringParam, "LeftFootGroundContact", Color.white));
	private void playRightFootstep(string stringParam) => footstepCommands.Enqueue(new FootstepCommand(stringParam, "RightFootGroundContact", Color.red));

	
	/**
	 * 解析根走行/足音と接点オブジェクトをデバッグ表示
	 * Debug display 走行 and footstep sound and contact object
	 */
	private void playFootstep(string stringParam, string targetObjectName, Color color)
	{
		// Picks the one accepted step name by speed band: below 1 Walking, below 2 Runing, below 3
		// Dash02, otherwise FullSpeedDash; e.g. at 1.5 only Runing steps are drawn.
		if (this.animatorParamWalk < 1.0f)
		{
			if (stringParam != "Walking") return;
		}
		else if (this.animatorParamWalk < 2.0f)
		{
			if (stringParam != "Runing") return;
		}
		else if (this.animatorParamWalk < 3.0f)
		{
			if (stringParam != "Dash02") return;
		}
		else
		{
			if (stringParam != "FullSpeedDash") return;
		}
		Debug.Log(stringParam + " " + targetObjectName);
		if (this.FootGroundContactObjects.ContainsKey(targetObjectName))
		{
			var contactPosition = this.FootGroundContactObjects[targetObjectName].transform.position;
			var ray = new Ray(contactPosition, Vector3.down);
			// Draws for 0.1 s a ray SearchDistance long straight down from the marker, white for
			// the left foot and red for the right.
			Debug.DrawRay(ray.origin, ray.direction * SearchDistance, color, 0.1f);
		}
	}

	// Start is called before the first frame update
	void Start()
	{
		this.animator = GetComponentInChildren<Animator>();

		this.FootGroundContactObjects = new Dictionary<string, GameObject>();
		var children = GameObjectEx.GetAllChildren(this.gameObject);
		//GameObjectEx.GetAllChildren 配下の全オブジェクトを取得
		foreach (var child in children)
		{
			//子オブジェクト確認
			if (!child.CompareTag("FootGroundContact")) continue;
			// The marker is placed at the bounds centre before parenting, so it keeps that world
			// position and then follows the foot.
			var obj = new GameObject();
			obj.transform.position = GetCenterPosition(child.transform);
			//作ったobjを接地オブジェクトの子にする
			obj.transform.parent = child.transform;

			//接地オブジェクトのnameをキー、objを値としてディクショナリへ
			this.FootGroundContactObjects.Add(child.name, obj);
			//目印のキューブを作成
			var MO = GameObject.CreatePrimitive(PrimitiveType.Cube);
			MO.transform.parent = obj.transform;
			MO.transform.localPosition = Vector3.zero;
			MO.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
		}


		this.animatorParamWalkId = Animator.StringToHash("Walk");
	}
	
	// Update is called once per frame
	void Update()
	{
		var horizontalAxis = Mathf.Abs(Input.GetAxis("Horizontal"));
		var verticalAxis = Mathf.Abs(Input.GetAxis("Vertical"));
		var absoluteHorizontalOrVertical = Mathf.Max(horizontalAxis, verticalAxis);
		if (absoluteHorizontalOrVertical != 0.0f)
		{
			// Yaw is atan2 of horizontal over vertical, so full right input faces 90 degrees and
			// full down faces 180; with no input the last facing is kept.
			base.transform.rotation = Quaternion.Euler(new Vector3(0.0f, Mathf.Atan2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) * Mathf.Rad2Deg));
		}
		// PageUpキーが押された時
		if (Input.GetKeyDown(KeyCode.PageUp))
		{
			// Repeated 0.1 steps are clamped to 3 here and to 0 below; the text shows one decimal
			// place.
			inputMovePower += 0.1f;
			if (inputMovePower > 3.0f)
				inputMovePower = 3.0f;
		}
		// PageDownキーが押された時
		if (Input.GetKeyDown(KeyCode.PageDown))
		{
			inputMovePower -= 0.1f;
			if (inputMovePower < 0.0f)
				inputMovePower = 0.0f;
		}
		animatorParamWalk = inputMovePower;

		text.SetText($"Walk:{animatorParamWalk:F1}");

		animator.SetFloat(animatorParamWalkId, animatorParamWalk);
		
	}

	private void LateUpdate()
	{
		// Enumerating a Queue does not remove items, so the whole batch is cleared after replay.
		if (footstepCommands.Count > 0)
		{
			// 溜まった足音コマンドを全て処理する
			foreach (var command in footstepCommands)
			{
				playFootstep(command.stringParam, command.targetObjectName, command.color);
			}
			footstepCommands.Clear();
		}
	}
	// 指定したオブジェクト配下のコライダーとレンダラーの境界の中心を返す
	public Vector3 GetCenterPosition(Transform target)
	{
		// Includes inactive children; with neither colliders nor renderers the target's own
		// position is returned.
		var colliders = target.GetComponentsInChildren<Collider>(true);
		var renderers = target.GetComponentsInChildren<Renderer>(true);
		if (colliders.Length == 0 && renderers.Length == 0) return target.position;

		//　初期化済みか ( false = 未設定、true = 最小/最大が設定済み )
		var initialized = false;
		// 3次元ベクトル ( ex: 中心点の座標決定する X, Y, Z の座標値なら Vector3 3次元ベクトルは使う 2次元なら Vector2 )
		var minimum = Vector3.zero;
		// The first bounds found set the box and every later one widens it, giving the centre of
		// the union box; e.g. x ranges -1..1 and 2..4 give min -1, max 4, centre 1.5.
		var maximum = Vector3.zero;

		// コライダーの個数分 ( ex: 2つコンポーネントが子や親オブジェクトにある場合の座標計算する場合 ) を 走査する
		for (var i = 0; i < colliders.Length; i++)
		{
			// コライダーの境界
			var currentBounds = colliders[i].bounds;

			// 境界の中心座標
			var center = currentBounds.center;

			// 中心からの半分のサイズ / div 2f は左右上下に均等に配置する
			var size = currentBounds.size / 2.0f;

			// 初期化済みかの判定
			if (!initialized) {
				// 座標をそれぞれ 左下(Min) に再定義する
				minimum.x = center.x - size.x;
				minimum.y = center.y - size.y;
				minimum.z = center.z - size.z;
				// 座標をそれぞれ 右上(Max) に再定義する
				maximum.x = center.x + size.x;
				maximum.y = center.y + size.y;
				maximum.z = center.z + size.z;
				// 初期化済み
				initialized = true;
			}
			// 最小/最大を広げる
			else
			{
				// 順に左下から解析
				if (minimum.x > center.x - size.x) minimum.x = center.x - size.x;
				if (minimum.y > center.y - size.y) minimum.y = center.y - size.y;
				if (minimum.z > center.z - size.z) minimum.z = center.z - size.z;

				// 順に右上から解析
				if (maximum.x < center.x + size.x) maximum.x = center.x + size.x;
				if (maximum.y < center.y + size.y) maximum.y = center.y + size.y;
				if (maximum.z < center.z + size.z) maximum.z = center.z + size.z;
			}
		}
		// レンダラーの個数分を走査する
		for (var i = 0; i < renderers.Length; i++)
		{
			// レンダラーの境界
			var currentBounds = renderers[i].bounds;

			// 境界の中心座標
			var center = currentBounds.center;

			// 中心からの半分のサイズ / div 2f は左右上下に均等に配置する
			var size = currentBounds.size / 2.0f;

			// 初期化済みかの判定
			if (!initialized) {
				// 座標をそれぞれ 左下(Min) に再定義する
				minimum.x = center.x - size.x;
				minimum.y = center.y - size.y;
				minimum.z = center.z - size.z;
				// 座標をそれぞれ 右上(Max) に再定義する
				maximum.x = center.x + size.x;
				maximum.y = center.y + size.y;
				maximum.z = center.z + size.z;
				// 初期化済み
				initialized = true;
			}
			// 最小/最大を広げる
			else
			{
				// 順に左下から解析
				if (minimum.x > center.x - size.x) minimum.x = center.x - size.x;
				if (minimum.y > center.y - size.y) minimum.y = center.y - size.y;
				if (minimum.z > center.z - size.z) minimum.z = center.z - size.z;

				// 順に右上から解析
				if (maximum.x < center.x + size.x) maximum.x = center.x + size.x;
				if (maximum.y < center.y + size.y) maximum.y = center.y + size.y;
				if (maximum.z < center.z + size.z) maximum.z = center.z + size.z;
			}
		}

		// 中心点を算出して返す
		return (minimum + maximum) / 2.0f;
	}
	
	/// <summary>
	/// One pending footstep: the step name from the caller, the marker key for the foot, and the
	/// ray colour.
	/// </summary>
	class FootstepCommand
	{ 
		public string stringParam;
		public string targetObjectName;
		public Color  color;
		public FootstepCommand(string stringParam, string targetObjectName, Color color)
		{
			this.stringParam      = stringParam;
			this.targetObjectName = targetObjectName;
			this.color            = color;
		}
	}

}
