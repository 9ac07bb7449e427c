/*
 * Moves a figure each physics step by taking one of three velocity sources: gamepad input, the
 * RichAI agent's desired velocity, or a velocity pushed in through UpdateVelocity. velocity_
 * collects this velocity along with root motion, moving-platform velocity and skill or hitback
 * displacement. accelerate and accelerateByDistance add to velocity_ from FixedUpdate,
 * OnAnimatorMove and the async event loops, and move() adds gravity, slope and navmesh
 * corrections, writes the Rigidbody velocity and clears velocity_. A ground check after each move
 * keeps a short list of recent grounded positions, which enterDeathZone uses to warp the figure
 * back after a death-zone touch or a long fall. SetupSubscribe connects the view model's skill,
 * hitback, death and ground events to these paths.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Pathfinding;
using Pathfinding.RVO;
using Unity.Mathematics;
using Command;
using NavigationAI;

public class FigureMover : FigureCommandResponseHandler
{
	/// <summary>
	/// FixedUpdate recomputes this state each step when an agent exists, and setStatus raises
	/// isFirstFrame_ on every change so the per-state methods can switch Agent.canMove once.
	/// </summary>
	enum StatusType
	{
		Idle,
		MoveByGamePad,       // Gamepad
		MoveByNavigationAi,  // Rich
		MoveByRigidbody
	}

	/// <summary>
	/// Ground-cast tuning for isOnGround: the offset lengthens the sphere cast below the push box,
	/// the minimum keeps the cast length above zero, and any hit steeper than 50 degrees from
	/// straight up is not counted as ground.
	/// </summary>
	private const float ON_GROUND_DISTANCE_OFFSET = 0.3f; /** おのおの調整 */
	private const float ON_GROUND_MIN_DISATNCE = 0.01f;
	private const float ON_GROUND_ANGLE_FROM_Y = 50.0f;
	/// <summary>
	/// getVelocityAfterCheckingNavMesh blends the height toward the ground hit only on ground
	/// flatter than this angle.
	/// </summary>
	private const float HEIGHT_ADJUSTMENT_GROUND_ANGLE_FROM_Y = 15.0f;
	/// <summary>
	/// Seconds airborne before FixedUpdate treats the fall as endless.
	/// getVelocityAfterCheckingNavMesh also compares a height difference against this same value.
	/// </summary>
	private const float INFINITE_FALL_CHECK_SECONDS = 1.5f;
	/// <summary>
	/// A grounded position is remembered only if it is at least this far from every stored one.
	/// </summary>
	private const float MAX_GROUND_POSITION_DISTANCE = 1.3f;
	/// <summary>
	/// Compared against CapsuleCollider.direction in isOnGround; a match adds 0.5 to the
	/// ground-cast length.
	/// </summary>
	private const int ONGROUND_PUSH_BOX_DIRECTION_Y = 2;
	/// <summary>
	/// Preallocated result arrays for the NonAlloc physics queries; hits beyond each array's length
	/// are dropped.
	/// </summary>
	RaycastHit[] raycastBuffer_ = new RaycastHit[10];
	RaycastHit[] onGroundSphereCastBuffer_ = new RaycastHit[20];
	RaycastHit[] isClashToWallCastBuffer_ = new RaycastHit[10];
	Collider[] isDeathZoneBuffer_ = new Collider[10];
	/// <summary>
	/// Lifts the slope raycast origin just above the feet so the ray starts above the floor it
	/// should hit.
	/// </summary>
	private static Vector3 slopeRaycastOffset_ = new Vector3(0.0f, 0.05f, 0.0f);

	/// <summary>
	/// While true, getVelocityAfterSimulation skips the navmesh clamp; move skills and hitbacks
	/// toggle it.
	/// </summary>
	private bool ignoreNavMesh_ = false;

	public Pathfinding.RichAI Agent => figure_.RichAIAgent;

	// NOTE: 外部からの参照用
	public float SpeedBoost = 1.0f;

	/// <summary>
	/// Awake calls setStatus with this same value, which returns early, so isFirstFrame_ is not
	/// raised for the initial state.
	/// </summary>
	private StatusType status_ = StatusType.MoveByRigidbody;

	private RVOController rvoController_ = null;

	private GameObject destinationMarker_ = null;

	private Rigidbody rigidbody_ => figure_.Rigidbody;
	private AIDestinationSetter destinationSetter_ => figure_.DestinationSetter;
	/// <summary>
	/// Defaults used when the push box is not a CapsuleCollider; pushBoxDirection_ then stays -1.
	/// </summary>
	private float pushBoxRadius_ = 0.3f;
	private float pushBoxHeight_ = 0.0f;
	/// <summary>
	/// Angle of the last accepted ground hit, or -1 while airborne.
	/// </summary>
	private float onGroundAngle_ = 0.0f;
	private int pushBoxDirection_ = -1;
	/// <summary>
	/// Velocity last written to the Rigidbody, after gravity, slope and navmesh corrections.
	/// </summary>
	public Vector3 BeforeVelocity { get; private set; }

	private Vector3 velocity_; // accelerateメソッドなどで加算していく
	/// <summary>
	/// Seconds of accumulated free fall. move() resets it while grounded and at rest,
	/// onUpdateOnGround resets it on landing, and onMoveSkillEvent may seed it.
	/// </summary>
	private float gravityAccelerationTotalSeconds_;
	/// <summary>
	/// Example: with gravity.y = -9.81 and 0.5 s accumulated, this gives -4.905. move() adds it to
	/// velocity_.y every step, and the clamp keeps it from ever pushing upward.
	/// </summary>
	public float GravityAcceleration{
        get => Mathf.Clamp(Physics.gravity.y * gravityAccelerationTotalSeconds_, float.NegativeInfinity, 0);
    }
    /// <summary>
    /// Gravity is off during a performance, during a height move skill, or while a collabo session
    /// with a partner is active.
    /// </summary>
    private bool useGravity{
        get{
            if (
            	disableGravity_ || figureData_.IsInPerformance ||
            	// 仲睦まじくしてるペアの片割れは重力無し
            	GameMaster.ReadField.IsCollaboSessionActiveByPartner(figureData_.Id)
            	)
            {
                return false;
            }
            return true;
        }
    }
    private bool useAgent_ => Agent != null;
	/// <summary>
	/// Kept so onUpdateOnGround can restore the push box friction after zeroing it in the air.
	/// </summary>
	private float pushBoxStaticFriction_;
	private bool disableGravity_;
	private bool isFirstFrame_;
	/// <summary>
	/// External velocity from UpdateVelocity. FixedUpdate clears it every step, so callers must set
	/// it each step to keep moving; while it is non-zero, navigation mode cannot be chosen.
	/// </summary>
	private Vector3 moveVelocity_;
	private Vector3 motionVelocity_;
	/// <summary>
	/// Facing that FixedUpdate compares against while IsWaitRotate is set; filled by the
	/// rotateTowards overload and rotateTowardsDestination.
	/// </summary>
	private Quaternion waitFaceRotation_;

	public bool EnableRotation { get; set; }
	public bool IsWaitRotate { get; set; }
	public bool IsAiFaceFront { get; set; } //正面移動
	public static bool CheckCollisionRay = false;
	public static bool LineRender = false;
	public static bool DisableHitbackMove = false;
	public static bool DebugOnGround = false;
	/// <summary>
	/// Run flag restored to the view model once a wait-rotation reaches its facing.
	/// </summary>
	private bool lastIsRunCash_ = default;
	private bool rotated_ = false;
	/// <summary>
	/// Last ground hit below the predicted position; the height blend in
	/// getVelocityAfterCheckingNavMesh reuses it.
	/// </summary>
	private RaycastHit navMeshOnGroundCastCache_ = new RaycastHit();
	/// <summary>
	/// Time the figure left the ground; 0 means not falling.
	/// </summary>
	private float fallStartTime_ = 0.0f;
	/// <summary>
	/// Up to 10 grounded positions, oldest first, that enterDeathZone can fall back to.
	/// </summary>
	private List<Vector3> groundPositionList_ = new List<Vector3>(10);
	/// <summary>
	/// Counts consecutive steps with no ground below the predicted position; reaching 60 forces a
	/// warp.
	/// </summary>
	private int errorPosCount_ = 0;
	/// <summary>
	/// Platform lookup is cached per collider so TryGetComponent runs only when the collider under
	/// the feet changes.
	/// </summary>
	private IMovableObject movableObjectCache_;
	private Collider lastContactedMovableObjectCollider_;

	/// <summary>
	/// Turns off the agent's own position and rotation updates, so this component moves the
	/// transform and later syncs the agent through FinalizeMovement. The agent's radius matches the
	/// push box, and the agent stays stopped until a path is given.
	/// </summary>
	void Awake()
	{
		setStatus(StatusType.MoveByRigidbody);

		if (Agent)
		{
			Agent.updatePosition = false;
			Agent.enableRotation = false;
			Agent.updateRotation = false;

			Agent.radius = (figure_.PushBox as CapsuleCollider).radius;
			Agent.isStopped = true;
		}

		rvoController_ = GetComponent<RVOController>();
		if (rvoController_)
		{
			setRVOLayer();
		}

		EnableRotation = !figureData_.IsPlayer;
		IsWaitRotate = false;
		rigidbody_.centerOfMass = Vector3.zero; // 大事

		pushBoxStaticFriction_ = figure_.PushBox.material.staticFriction;

		var pushBoxCapsule = figure_.PushBox as CapsuleCollider;
		if (pushBoxCapsule != null)
		{
			pushBoxRadius_ = pushBoxCapsule.radius;
			pushBoxHeight_ = pushBoxCapsule.height;
			pushBoxDirection_ = pushBoxCapsule.direction;
		}

		// Seeds the fallback list with the spawn position, so enterDeathZone always has at least
		// one candidate.
		groundPositionList_.Add(transform_.position);
	}

	void OnDisable()
	{
		// Zeroes the animation velocity so a disabled figure is not left in a moving pose.
		figureViewModel_.UpdateVelocity(0, 0, 0);
	}

	void FixedUpdate()
	{
		// Navigation is chosen only when the figure can move, the agent is not stopped, and no
		// external velocity arrived this step. Otherwise players use the gamepad and others the
		// Rigidbody path. Without an agent, status_ keeps its value from Awake.
		if (useAgent_)
		{
			if (figureData_.CanMoving && !Agent.isStopped && moveVelocity_.IsZero())
			{
				setStatus(StatusType.MoveByNavigationAi);
			}
			else
			{
				if (figureData_.IsPlayer)
				{
					setStatus(StatusType.MoveByGamePad);
				}
				else
				{
					setStatus(StatusType.MoveByRigidbody);
				}
			}
		}

		Vector3 velocity = new Vector3();
		Vector3 motionVelocity = new Vector3();
		switch (status_)
		{
			case StatusType.MoveByGamePad:
				(velocity, motionVelocity) = moveByGamePad();
				break;
			case StatusType.MoveByNavigationAi:
				(velocity, motionVelocity) = moveByNavigation();
				break;

			case StatusType.MoveByRigidbody:
				(velocity, motionVelocity) = moveByRigidbody();
				break;
		}

		// For templates matched by IsRedDragon, turning in place with no external velocity sends a
		// fixed diagonal blend to the animator.
		if (
			moveVelocity_.IsZero() &&
			rotated_ &&
			HackPatchExtension.IsRedDragon(figureData_.TemplateId)
			)
		{
			motionVelocity = new Vector3(0.7f, 0, 0.7f);
		}

		// Skipped in gamepad mode, whose motion velocity is always zero.
		if (status_ != StatusType.MoveByGamePad)
		{
			figureViewModel_.UpdateVelocity(motionVelocity.x, motionVelocity.z, 1.0f);
		}

		// digital gamepad rotation during attack animation time
		if (IsWaitRotate)
		{
			// Exact quaternion comparison. Until the facing is reached, running is off and the
			// chosen state velocity is dropped, but platform and root-motion velocity still apply.
			if (transform.rotation != waitFaceRotation_)
			{
				figureViewModel_.UpdateRun(false);
				velocity = Vector3.zero;
			}
			else
			{
				// rotate end
				figureViewModel_.UpdateRun(lastIsRunCash_);
			}
		}

		// figure position ray
		var groundRay = new Ray(transform_.position, Vector3.down);
		// Unlimited-length downward ray; when it finds nothing, the platform cache is cleared.
		if (Physics.Raycast(groundRay, out RaycastHit hit, float.PositiveInfinity, LayerTagPack.FieldLayerMask))
		{
			if (hit.collider != lastContactedMovableObjectCollider_)
			{
				lastContactedMovableObjectCollider_ = hit.collider;
				if (hit.collider.TryGetComponent<IMovableObject>(out var movableObject))
				{
					movableObjectCache_ = movableObject; //キャッシュ
				}
				else
				{
					movableObjectCache_ = null;
				}
			}

			if (movableObjectCache_ != null)
            {
                // Adds the platform's velocity so the figure rides along with it.
                accelerate(movableObjectCache_.Velocity);
            }
		}
		else
		{
			movableObjectCache_ = null;
		}

		// Cleared only after moveByRigidbody has read them this step; this is why UpdateVelocity
		// must be called every step.
		moveVelocity_ = Vector3.zero;
		motionVelocity_ = Vector3.zero;
		accelerate(velocity);
		// Uses everything accumulated so far this step, then empties velocity_.
		move();

		figureViewModel_.UpdatePosition(transform_.position, transform.forward);
		// Runs after move so the ground check sees the new position.
		groundJudgment();

		// Example: leaving the ground at t = 10.0 triggers this at the first step after t = 11.5.
		// If ground exists somewhere below, only the timer resets; with nothing below, the figure
		// is warped back.
		if (!figureData_.IsInPerformance && fallStartTime_ > 0.0f && (Time.time - fallStartTime_) > INFINITE_FALL_CHECK_SECONDS)
		{
			fallStartTime_ = 0.0f;
			if (Physics.Raycast(transform_.position, Vector3.down, float.PositiveInfinity, LayerTagPack.FieldLayerMask))
			{
				// 落下キャラを別キャラが踏んで下まで行けなくなっているとき
				// 足元に地面を検出できていなければ限界地帯に落ちたとみなす
				return;
			}

			enterDeathZone();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// 即死床 "DeathZone" に入ると死ぬ
		if (other.CompareTag("DeathZone"))
		{
			enterDeathZone();
		}
	}

	/// <summary>
	/// First tries the nearest navmesh point to LastOnGroundPosition. If that spot overlaps a
	/// DeathZone, it walks groundPositionList_ from newest to oldest and takes the first clean
	/// point. If none is clean, it keeps the first point.
	/// </summary>
	private void enterDeathZone()
	{
		// 限界地帯からビーム💘して、直近の有効座標に引き戻す
		figureViewModel_.EnterDeathZone();
		var info = NavmeshUtility.GetNearest(figureData_.LastOnGroundPosition.ToUnity(), figure_);
		var destination = info.position;

		// A global physics setting; it is switched on only around these checks and set back to
		// false afterwards.
		Physics.queriesHitBackfaces = true;
		bool isHit = isRayCastHitDeathZone(destination);
		if (isHit)
		{
			for (int i = groundPositionList_.Count - 1; i >= 0; i--)
			{
				info = NavmeshUtility.GetNearest(groundPositionList_[i], figure_);
				isHit = isRayCastHitDeathZone(info.position);
				if (isHit)
				{
					continue;
				}

				destination = info.position;
				break;
			}
		}
		Physics.queriesHitBackfaces = false;

		figureViewModel_.Warp(QuabetroUtil.ToQuabetro(destination), true);
	}

	private bool isRayCastHitDeathZone(Vector3 position)
	{
		AppUtil.ClearArray(isDeathZoneBuffer_);
		// Example: push box height 2 gives a sphere centred 1 unit above the point with radius 2,
		// covering the whole body and some margin.
		int length = Physics.OverlapSphereNonAlloc(position + (Vector3.up * (pushBoxHeight_ / 2)), pushBoxHeight_, isDeathZoneBuffer_);
		for (int i = 0; i < length; i++)
		{
			if (isDeathZoneBuffer_[i].CompareTag("DeathZone"))
			{
				return true;
			}
		}
		return false;
	}

	private void groundJudgment()
	{
		// The angle is stored even when the figure is airborne, so onGroundAngle_ becomes -1 then.
		var (onGround, angle) = isOnGround();
		onGroundAngle_ = angle;
		if (onGround)
		{
			fallStartTime_ = 0.0f;
			// 重複地点判定
			bool isAdd = true;
			// Example: stored points (0,0,0) and (2,0,0) with the figure at (3,0,0): the distance
			// to (2,0,0) is 1, which is under 1.3, so nothing is added.
			for (int i = 0; i < groundPositionList_.Count; i++)
			{
				float distance = Vector3.Distance(groundPositionList_[i], transform_.position);
				// 一定距離離れていない
				if (distance < MAX_GROUND_POSITION_DISTANCE)
				{
					isAdd = false;
					break;
				}
			}
			if (isAdd)
			{
				// Drops the oldest entry so the list never grows beyond 10.
				if (groundPositionList_.Count >= 10)
				{
					groundPositionList_.RemoveAt(0);
				}
				groundPositionList_.Add(transform_.position);
			}
		}

		figureViewModel_.UpdateOnGround(onGround);
	}

	/// <summary>
	/// Casts a slightly thinner sphere down from the push box centre and accepts the first hit in
	/// buffer order that is within 50 degrees of up. Example: radius 0.3 and height 2 give a sphere
	/// radius of 0.27, an origin 1.0 up and a cast length of (1.0 - 0.30) + 0.3 = 1.0. The sphere
	/// bottom therefore travels from 0.73 above the feet to 0.27 below them.
	/// </summary>
	private (bool, float) isOnGround()
	{
		float sphereRadius = pushBoxRadius_ * 0.9f;
		float originToGroundDistance = pushBoxHeight_ / 2;
		Vector3 origin = transform_.position + (originToGroundDistance * Vector3.up); /** PushBox中心に合わせる */
		float onGroundDistanceOffset = ON_GROUND_DISTANCE_OFFSET;
		if (pushBoxDirection_ == ONGROUND_PUSH_BOX_DIRECTION_Y)
		{
			onGroundDistanceOffset += 0.5f;
		}

		float distance = (originToGroundDistance - (sphereRadius + (pushBoxRadius_ * 0.1f))) + onGroundDistanceOffset;  /** sphereCastのオフセットrタイプ + pushBoxへめり込んだコライダー */
		// With no capsule (height 0) the length works out to 0, and this clamp raises it to 0.01.
		distance = Mathf.Max(distance, ON_GROUND_MIN_DISATNCE);
		var groundRay = new Ray(origin, Vector3.down);
		int hitLength = Physics.SphereCastNonAlloc(groundRay, sphereRadius, onGroundSphereCastBuffer_, distance, LayerTagPack.FieldLayerMask);
		for (int i = 0; i < hitLength; i++)
		{
			var angle = Vector3.Angle(onGroundSphereCastBuffer_[i].normal, Vector3.up);
			if (angle <= ON_GROUND_ANGLE_FROM_Y)
			{
				return (true, angle);
			}
		}

		return (false, -1);
	}

	private void setStatus(StatusType newStatus)
	{
		if (status_ == newStatus) { return; }

		// Leaving navigation zeroes the animation velocity that moveByNavigation was feeding.
		if (status_ == StatusType.MoveByNavigationAi)
		{
			figureViewModel_.UpdateVelocity(0, 0, 0);
		}

		// 状態遷移
		status_ = newStatus;
		isFirstFrame_ = true; // 初回サイクル
	}

	#region Navigation

	public void UpdateVelocity(Vector3 velocity, Vector3 motionVelocity = default)
	{
		// Example: SpeedBoost 1.5 and velocity (2,0,0) give moveVelocity_ (3,0,0) and
		// motionVelocity_ (2,0,0), unless a non-zero motionVelocity is passed to replace the
		// latter.
		moveVelocity_ = motionVelocity_ = velocity;
		moveVelocity_ *= SpeedBoost;

		if (motionVelocity != Vector3.zero)
		{
			motionVelocity_ = motionVelocity;
		}
	}
	private (Vector3 velocity, Vector3 motionVelocity) moveByDefault()
	{
		Vector3 velocity = Vector3.zero;
		Vector3 motionVelocity = Vector3.zero;
		return (velocity, motionVelocity);
	}

	private (Vector3 velocity, Vector3 motionVelocity) moveByGamePad()
	{
		if (isFirstFrame_) { isFirstFrame_ = false; }
		Vector3 velocity = Vector3.zero;
		Vector3 motionVelocity = Vector3.zero;

		// 行動不能
		if (!figureData_.CanMoving)
		{
			return (velocity, motionVelocity);
		}

		Vector3 rotationalMoveVelocity = figureRotationalMoveVelocity_;
		if (rotationalMoveVelocity.IsZero())
		{
			return (velocity, motionVelocity);
		}

		// While targeting and not running, the figure faces the target; otherwise it faces the
		// camera-relative stick direction.
		Vector3 cameraTargetDirection = (figureData_.IsTargeting && !figureData_.IsRunMove) ? (figureData_.TargetFigure.Position.ToUnity() - transform_.position) : rotationalMoveVelocity;
		Quaternion rotation = rotateTowards(cameraTargetDirection);
		// default(Quaternion), all zeros, is the "no horizontal direction" result of
		// rotateTowards(Vector3).
		if (!rotation.Equals(default(Quaternion)))
		{
			updateRotation(rotation);
			float angle = rotation.eulerAngles.y - transform.rotation.eulerAngles.y;
			if (math.abs(angle) > 22.5f)
			{
				// アニメーション再生
				// velocity・motionVeloctiy = Zero
				// 移動処理を無視してアニメーションを再生する
				// ブレンディングで移動処理は再開する想定
				return (Vector3.zero, Vector3.zero);
			}
		}

		// The gamepad path moves at MoveSpeed times the config multiplier along the stick
		// direction and sends no motion velocity.
		velocity = figureData_.MoveSpeed * Game.G.ActionConfig.VelocityMultiplier * rotationalMoveVelocity;
		return (velocity, Vector3.zero);
	}

	private (Vector3 velocity, Vector3 motionVelocity) moveByNavigation()
	{
		if (isFirstFrame_)
		{
			// Handing movement back to the agent happens once per entry into this state.
			Agent.canMove = true;
			isFirstFrame_ = false;
		}

		Agent.maxSpeed = figureData_.MoveSpeed * Game.G.ActionConfig.VelocityMultiplier * SpeedBoost;
		// Example: MoveSpeed 3, multiplier 1 and boost 1.5 give maxSpeed 4.5 and acceleration 18;
		// without a boost, acceleration equals maxSpeed.
		Agent.acceleration = SpeedBoost > 1.0f ? Agent.maxSpeed * 4.0f : Agent.maxSpeed;  // 加速功能が有効になっている場合は加速度を調整
		rotateIfNeeded();

		// Flattened to horizontal; the motion velocity sent to the animator is its unit direction
		// only.
		Vector3 velocity = Vector3.ProjectOnPlane(Agent.desiredVelocity, Vector3.up);
		Vector3 motionVelocity = velocity.normalized;
		return (velocity, motionVelocity);
	}

	private (Vector3 velocity, Vector3 motionVelocity) moveByRigidbody()
	{
		if (isFirstFrame_)
		{
			if (useAgent_)
			{
				Agent.canMove = false;
			}
			isFirstFrame_ = false;
		}

		rotateIfNeeded();

		// Passes through what UpdateVelocity set before this step.
		Vector3 velocity = moveVelocity_;
		Vector3 motionVelocity = motionVelocity_;
		return (velocity, motionVelocity);
	}

	private void rotateIfNeeded()
	{
		rotated_ = false;
		// Turning happens only with an agent, a figure that can move, and EnableRotation set,
		// which Awake turns off for players.
		if (useAgent_ && figureData_.CanMoving && EnableRotation)
		{
			if (figureData_.IsTargeting && !figureData_.IsRunMove && !IsAiFaceFront)
			{
				var targetRotation = rotateTowards(figureData_.TargetFigureId.Value);
				// Identity is the "target not found" result of the id overload, so no rotation is
				// applied then.
				if (targetRotation != Quaternion.identity)
				{
					updateRotation(targetRotation);
				}
			}
			else
			{
				rotateTowardsDestination(); // デフォルトで進行方向に向く
			}
		}
	}

	private void rotateTowardsDestination(float homingDegree = 0.0f)
	{
		bool hasPath = Agent.hasPath;
		if (!hasPath) { return; }

		var targetDir = Agent.destination - transform_.position;
		var velocity = Agent.desiredVelocity.normalized;
		// Tests the path to the destination for obstacles. If it is clear and the figure is not
		// face-front, it turns toward the destination itself; otherwise it turns along the agent's
		// desired velocity.
		bool isHit = Physics.Raycast(transform_.position + Vector3.up, targetDir + Vector3.up, out var hit, targetDir.magnitude, LayerTagPack.FieldLayerMask);
		var rotateDir = !isHit && !IsAiFaceFront ? targetDir : velocity; //目的地まで遮蔽物が無ければ目的地
		rotateDir.y = 0;
		if (rotateDir.IsZero()) { return; }
		// The turn per call is capped at the template's TurnAroundDegree unless a positive homing
		// degree is given.
		var degree = homingDegree > 0.0f ? homingDegree : figureData_.Template.TurnAroundDegree;
		var quaternion = Quaternion.RotateTowards(transform_.rotation, Quaternion.LookRotation(rotateDir), degree);
		// Stores the full facing rather than the capped step, so a wait-rotation holds until the
		// figure actually faces that way.
		waitFaceRotation_ = Quaternion.LookRotation(rotateDir);
		updateRotation(quaternion);
	}

	public void SetRun(bool isRun)
	{
		lastIsRunCash_ = isRun;
		figureViewModel_.UpdateRun(isRun);
	}

	public void StopAgent()
	{
		SpeedBoost = 1.0f;

		Agent.slowdownTime = 0;
		// Clears the current path; endReachedDistance goes back to 0.2 and the destination marker
		// is released.
		Agent.SetPath(null, true); // 流れている AI 歩行経路を強制終了
		Agent.isStopped = true;
		Agent.endReachedDistance = 0.2f;
		clearMarker();
	}

	#endregion

	#region SetupSubscribe
	public override void SetupSubscribe()
	{
		// Skill and hitback responses pass through asyncMessageReceiver_; AddTo ties each
		// subscription's lifetime to this GameObject.
		figureViewModel_.OnMoveSkillEvent.Subscribe(res => asyncMessageReceiver_.ReceiveSingle(res, onMoveSkillEvent)).AddTo(gameObject);
		figureViewModel_.OnRotateSkillEvent.Subscribe(res => asyncMessageReceiver_.ReceiveSingle(res, onRotateSkillEvent)).AddTo(gameObject);
		figureViewModel_.OnHitbackEvent.Subscribe(res => asyncMessageReceiver_.ReceiveSingle(res, onHitbackEvent)).AddTo(gameObject);

		if (rvoController_)
		{
			// Avoidance is switched off on death and on again on revive.
			figureViewModel_.OnRevive.Subscribe(_ => rvoController_.enabled = true).AddTo(gameObject);
			figureViewModel_.OnDeath.Subscribe(_ => rvoController_.enabled = false).AddTo(gameObject);
		}

		if (Agent)
		{
			figureViewModel_.OnDeath.Subscribe(onDeath).AddTo(gameObject);
			figureViewModel_.OnChangeInPerformance.Subscribe(onChangeInPerformance).AddTo(gameObject);
		}
		figureViewModel_.OnUpdateOnGround.Subscribe(onUpdateOnGround).AddTo(gameObject);
	}

	protected override void afterInit()
	{
		// An unmatched weight type makes getMass return 0.
		rigidbody_.mass = getMass(figureData_.Template.Weight);

		// 主人公はガンジューのため例外で早くする
		if (figureData_.IsPlayer)
		{
			rigidbody_.mass = 3.0f;
		}
	}

	private void onUpdateOnGround(Game.UpdateOnGroundResult res)
	{
		// Static friction is zero while airborne and restored on landing, when fall time also
		// resets; leaving the ground records the fall start for FixedUpdate.
		if (res.OnGround)
        {
            figure_.PushBox.material.staticFriction = pushBoxStaticFriction_;
			gravityAccelerationTotalSeconds_ = 0;
        }
        else
        {
			figure_.PushBox.material.staticFriction = 0.0f;
			fallStartTime_ = Time.time;
		}
	}

	float getMass(Master.FigureTemplate.Types.WeightType weight)
	{
		switch (weight)
		{
			case Master.FigureTemplate.Types.WeightType.Light:
				return 1.0f;

			case Master.FigureTemplate.Types.WeightType.Medium:
				return 50.0f;

			case Master.FigureTemplate.Types.WeightType.Heavy:
				return 150.0f;

			case Master.FigureTemplate.Types.WeightType.Massive:
				return 1500.0f;
		}
		return 0.0f;
	}
	#endregion

	void OnAnimatorMove()
	{
		// Root motion is applied during a performance, or when the animated root position would
		// not push the push box into something. The per-frame delta becomes velocity through
		// accelerateByDistance by multiplying by the fixed frame rate, e.g. 0.02 per frame at 50
		// gives 1 per second.
		if (figureData_.IsInPerformance || !isWallExistingBetweenTarget(figure_.CharaAnime.Ex.RootPosition))
		{
			//位置移動
			accelerateByDistance(figure_.CharaAnime.Ex.DeltaPosition);
			//姿勢移動
			updateRotation(figure_.CharaAnime.Ex.RootRotation);
		}
	}

	void setRVOLayer()
    {
		// RVOLayer
		// - Default = 1 << 0,
		// - ForcePhysics = 1 << 1,
		// - Humanoid = 1 << 2,
		// - Monster = 1 << 3,
		// - Boss = 1 << 4 // BMonster and boss.

		if (figureData_.ContainsFigureTypeByAll(Game.FigureType.Humanoid))
		{
			rvoController_.layer = RVOLayer.Layer2;
            // ガロモズが壁に引っかかるアクシデントが報告されたのでピポルでは除去
            rvoController_.collidesWith &= ~RVOLayer.Layer3;
        }
        else if (figureData_.IsBossOrElite)
        {
            rvoController_.layer = RVOLayer.Layer4;
			// Bosses and elites avoid no one, and their priority is set to 1.
			rvoController_.collidesWith = 0;
			rvoController_.priority = 1;
        }
        else if (figureData_.ContainsFigureTypeByAll(Game.FigureType.Monster))
        {
            rvoController_.layer = RVOLayer.Layer3;
			// インビジブルウォールが結界代わりに設置されているので
			rvoController_.collidesWith &= ~RVOLayer.Layer2;
		}
		else
		{
			rvoController_.layer = RVOLayer.DefaultAgent; // それ以外(タイムデーモンも一応ボスだが、Aiはデフォルトのままにしておく)
		}
	}

	/// <summary> 力 </summary>
	void accelerateByDistance(Vector3 moveDistance) => velocity_ += moveDistance * GameSetting.FixedFrameRate;
	/** M = 力 / 加速度 */

	void accelerate(Vector3 accelerationVelocity) => velocity_ += accelerationVelocity;
	/// <summary> 加速度 </summary>
	void resetAcceleration() => velocity_ = Vector3.zero;

    void move()
    {
        // 本体移動アタッチ
        if (Agent != null && !figureData_.IsPlayer)
        {
			// For non-players, the agent writes the position only while crossing an off-mesh link.
			Agent.updatePosition = Agent.traversingOffMeshLink;
		}
        // 重力演算追加
        if (useGravity)
        {
            /** 重力加速度演算用 重力加速度が加算される時間 */
            if (figureData_.OnGround)  //立ってたら
            {   //velocity_には一連の加速度演算が辞記されているのでvelocity_ == Vector.zeroのように、水平移動してないか調査する必要があった
                // On the ground, fall time resets when nothing has accumulated, when the body's
                // vertical speed is exactly 0, or when levitating; in the air it grows by the step
                // time.
                if(velocity_.IsZero() || rigidbody_.velocity.y == 0f || figureData_.Status.Levitation)
                {
					gravityAccelerationTotalSeconds_ = 0;
				}
			}
            else
            {
				gravityAccelerationTotalSeconds_ += Time.deltaTime;
			}
			// Since velocity_ is rebuilt every step, this adds the current fall speed rather than
			// compounding it.
			velocity_.y += GravityAcceleration;
        }

        velocity_ = getVelocityAfterSimulation(velocity_);

        rigidbody_.velocity = nanFormat(velocity_);

        BeforeVelocity = velocity_;

        if (useAgent_)
        {
            // The agent may steer only while grounded, and it is moved to the transform whenever
            // the two positions differ.
            Agent.canMove = figureData_.OnGround;
            if (transform_.position.x != Agent.position.x || transform_.position.y != Agent.position.y || transform_.position.z != Agent.position.z)
            {
                Agent.FinalizeMovement(transform_.position, transform_.rotation); //アニメーションで動かした分の移動を座標に法阿栄
            }
        }

        resetAcceleration();
    }

    /// <summary>
    /// Zeroes only the NaN components, leaving the rest of the vector as it is.
    /// </summary>
    Vector3 nanFormat(Vector3 vec)
    {
        Vector3 result = vec;
        if (float.IsNaN(vec.x)) result.x = 0;
        if (float.IsNaN(vec.y)) result.y = 0;
        if (float.IsNaN(vec.z)) result.z = 0;
        return result;
    }

	/// <summary>
	/// nanFormat後に補正
	/// </summary>
	Vector3 getVelocityAfterSimulation(Vector3 velocity)
    {
		// A zero velocity skips both the slope and navmesh corrections.
		if (velocity == Vector3.zero)
        {
			return velocity;
		}

		if (figureData_.OnGround)
        {
			velocity = adjustedVelocityBySlope(velocity);
		}

		if (!ignoreNavMesh_ && figureData_.OnGround && !figureData_.Status.Levitation)
        {
            velocity = getVelocityAfterCheckingNavMesh(velocity);
        }

        return velocity;
    }

	Vector3 adjustedVelocityBySlope(Vector3 velocity)
    {
		var ray = new Ray(transform.position + slopeRaycastOffset_, Vector3.down);
		// Only near-horizontal velocity is tilted onto the plane of the ground under the feet, so
		// any velocity with a fall component passes through unchanged.
		if (Mathf.Abs(velocity.y) <= 0.001f && Physics.Raycast(ray, out RaycastHit hit, float.PositiveInfinity, LayerTagPack.FieldLayerMask))
		{
			return Vector3.ProjectOnPlane(velocity, hit.normal);
		}
        return velocity;
    }

    /// <summary>
    /// Predicts the push box position one fixed step ahead, looks for ground and the nearest
    /// navmesh point there, and returns the velocity that reaches the corrected point in one step.
    /// Example: at (0,0,0) with velocity (5,0,0) and a step of 0.02, the prediction is (0.1,0,0); a
    /// navmesh point at (0.08,0,0) gives back (4,0,0). Any exception returns the input velocity.
    /// </summary>
    Vector3 getVelocityAfterCheckingNavMesh(Vector3 velocity)
    {
        try
        {
            Collider collider = figure_.PushBox;
            Vector3 expectPosition = collider.transform.position + velocity * Time.fixedDeltaTime;
            Vector3 destination = expectPosition;

            /** 地面レイキャストを取って位置を補正するかを決める */
            bool isHitGround = Physics.Raycast(expectPosition + new Vector3(0, 0.1f, 0), Vector3.down, out navMeshOnGroundCastCache_, float.PositiveInfinity, LayerTagPack.FieldLayerMask);
            // NOTE: 下向きのレイキャストはあるオブジェクトの内側から伸ばしているので、手前の法線を取ると値がおかしくなる。逆向きから伸ばすために上にオフセット

            if (isHitGround)
            {
				errorPosCount_ = 0;
                /** 地面まで補正*/
                destination = navMeshOnGroundCastCache_.point;
            }
            else
            {
                /** 地上にいるがレイキャストが何かにめり込んでいる状態で取られているため取得できない場合
                 * めり込んだ位置をNavmesh検索しているのでもう少し下を検索したら取得できそう */
                /** 一定時間以上on navにたどりつけないなら強制的に戻す */
                if (errorPosCount_ >= 60)
				{
					errorPosCount_ = 0;
					figureViewModel_.Warp(QuabetroUtil.ToQuabetro(NavmeshUtility.GetNearest(expectPosition, figure_, true).position), true);
					return Vector3.zero;
				}
				errorPosCount_ += 1;
				/** Navmesh上のPositionを取得 */
                Vector3 onNavmeshPosition = NavmeshUtility.GetNearest(expectPosition, figure_).position;
                // With no ground hit, destination is still the prediction, so the figure moves
                // toward the navmesh XZ at its predicted height.
                onNavmeshPosition.y = destination.y;  /** レイキャストのミスの原因はこれです */
                return (onNavmeshPosition - collider.transform.position) / Time.fixedDeltaTime;
            }

            var info = NavmeshUtility.GetNearest(destination, figure_, true);  /** ここの引数は地面でないと意図しない経路が取られる */

            /** 一定以上の高低差の接地面は無視 */
            if (Mathf.Abs(expectPosition.y - info.position.y) > INFINITE_FALL_CHECK_SECONDS)
            {
                /** 既に今のnodeにいるかどうか */
                var hasOverlappedRay = new Ray(transform.position + (Vector3.up * 0.2f), Vector3.down);
                // Checks 0.5 below a point 0.2 above the feet for ground still underfoot; if any
                // is found, the navmesh point is looked up again from the prediction.
                bool hasOverlappedRayResult = Physics.Raycast(hasOverlappedRay, out RaycastHit hasOverlappedRayHit, 0.5f , LayerTagPack.FieldLayerMask);
                if (hasOverlappedRayResult)
                {
					/** 足元にまだいるけど一旦現在地を求める */
					info = NavmeshUtility.GetNearest(expectPosition, figure_);
                }
            }
            // yを現在値にしない場合下へ行こうとしているときに
            // transform.position.y < expectPosition.y; の状態から
            // transform.position.y > expectPosition.y; に遷移するのでどっちかに合わせる

            if (info.node == null)
            {
                return velocity;
            }

            /** x,zが同一座標かどうか */
            var expectPositionXZ = new Vector2(expectPosition.x, expectPosition.z);
            var infoPositionXZ = new Vector2(info.position.x, info.position.z);
            // XZ offsets under about 0.032 keep the predicted XZ; larger ones snap to the navmesh
            // XZ.
            bool isSamePositionXZ = (infoPositionXZ - expectPositionXZ).sqrMagnitude < 0.001f;

            /** Vector.normalizedだとちょっと移動できない */
            var result = expectPosition;
            if (!isSamePositionXZ)
            {
                result.x = info.position.x;
                result.z = info.position.z;
            }

            if (onGroundAngle_ != -1 && onGroundAngle_ <= HEIGHT_ADJUSTMENT_GROUND_ANGLE_FROM_Y)
            {
                /** resultの高さをオンナビ高さかNavMesh補正済みカメラ踏み外し対策高さにLerpで微調整 */
                result.y = Vector3.Lerp(result, navMeshOnGroundCastCache_.point, 0.05f).y;
            }
            return (result - collider.transform.position) / Time.fixedDeltaTime;

        }
        catch(System.Exception)
        {
            return velocity;
        }
	}

	bool isWallExistingBetweenTarget(Vector3 targetPosition)
	{
		var target = targetPosition;

		AppUtil.ClearArray(raycastBuffer_);
		float distance = (target - transform.position).magnitude;
		// Casts along the figure's forward for the distance to the root position. On a hit, the
		// first buffer entry's bounds centre becomes the test position.
		int size = Physics.RaycastNonAlloc(transform.position, transform.forward, raycastBuffer_, distance, LayerTagPack.FieldLayerMask);
		bool hasWallBetweenAIEndTarget = size > 0;
		if (hasWallBetweenAIEndTarget)
		{
			target = raycastBuffer_[0].collider.bounds.center;
		}

		// Walls and ground are filtered out; any remaining penetration of the push box at the test
		// position counts as blocked.
		var allOverlapCollider = figure_.GetPushBoxOverlapCollider(target).Where(collider => !collider.IsEveryWallAndGround());
		foreach (var colliderSource in allOverlapCollider)
		{
			if (Physics.ComputePenetration(
				figure_.PushBox, target, figure_.PushBox.transform.rotation,
				colliderSource, colliderSource.transform.position, colliderSource.transform.rotation, out Vector3 direction, out float dist))
			{
				return true;
			}
		}
		return false;
	}

	private void updateRotation(Quaternion quaternion)
    {
        // rotated_ reports whether this call changed the facing, and FixedUpdate reads it.
        rotated_ = (transform_.rotation != quaternion);
		transform_.rotation = quaternion;
    }

    Quaternion rotateTowards(Vector3 dir)
    {
		dir.y = 0;
		// Vertical-only or zero input returns the all-zero quaternion as a sentinel; other input
		// turns at most 15 degrees per call.
		if (dir.IsZero()) { return default(Quaternion); }

		const int degree = 15; //歩行システムであらゆる操作・摩擦係数をむしってるから回転も制限かけていい？？
		return Quaternion.RotateTowards(transform_.rotation, Quaternion.LookRotation(dir), degree);
	}

	/// <summary>
	/// 対象の方向に回転するまでの最大角度
	/// </summary>
	/// <param name="targetFigureId"></param>
	/// <param name="homingDegree"> 0 ならデフォルト値になる</param>
	/// <returns></returns>
	private Quaternion rotateTowards(int targetFigureId, float homingDegree = 0.0f)
    {
		// Identity means the target is missing or at the same horizontal spot. The capped step,
		// not the final facing, is stored as waitFaceRotation_.
		Quaternion quaternion = Quaternion.identity;
		if (gameBoard_.TryGetFigure(targetFigureId, out IReadOnlyFigure target))
		{
			var aimTransform = target.AimingInfo.GetAimingSpot(transform.position);
			Vector3 dir = aimTransform.position - transform_.position;
			dir.y = 0;
			if (dir != Vector3.zero)
			{
				var degree = homingDegree > 0.0f ? homingDegree : figure_.Template.TurnAroundDegree;
				quaternion = Quaternion.RotateTowards(transform_.rotation, Quaternion.LookRotation(dir), degree);
			}
		}
		waitFaceRotation_ = quaternion;
		return quaternion;
	}

	void onDeath(int _)
	{
		if (!Agent.isStopped)
		{
			StopAgent();
		}
	}

	void onChangeInPerformance(bool isPerformanceStart)
    {
		if (isPerformanceStart)
		{
			StopAgent();
		}
	}

	async UniTask onMoveSkillEvent(MoveSkillEventResponse res, CancellationToken cancellationToken)
	{
		// A MoveFrame of 0 cancels the move, turning gravity and navmesh clamping back on.
		if (res.MoveFrame == 0)
		{
			disableGravity_ = false;
			SetIgnoreNavMesh(false, "MoveSkillEvent Cancel.");
			return;
		}

		float moveDistance = res.MoveDistance;
		// When the target exists, the distance is the distance to its aiming spot, capped by
		// MoveDistance if positive.
		if (gameBoard_.TryGetFigure(res.TargetFigureId, out var targetFigure))
		{
			var aimTransform = targetFigure.AimingInfo.GetAimingSpot(transform.position);
			moveDistance = Vector3.Distance(transform.position, aimTransform.position);
			if (res.MoveDistance > 0)
			{
				moveDistance = Mathf.Min(moveDistance, res.MoveDistance);
			}
		}

		var direction = res.MoveDir.ToUnity();
		var directionRight = Quaternion.Euler(direction) * Vector3.right;
		var directionTop = Quaternion.Euler(direction) * Vector3.up;
		Game.CurveType actionCurve = res.Curve;

		var startPos = transform_.position;
		// The start height is clamped to 0 or above.
		if (startPos.y < 0)
		{
			startPos.y = 0;
		}

		var endPos = startPos + (direction * moveDistance);
		var middle = (startPos + endPos) / 2;
		var bezierPoints = new List<Vector3>();
		// Left and right curves push the control point sideways by the distance times
		// StepMoveMultiplier.
		var multiplier = moveDistance * Game.G.ActionConfig.StepMoveMultiplier; //ドメインから定数を初期化しているが、大丈夫か怪しい

		switch (actionCurve)
		{
			case Game.CurveType.LeftCurve:
				var middleLeft = middle + (directionRight * -multiplier);
				bezierPoints = new List<Vector3>() { startPos, middleLeft, endPos };
				break;
			case Game.CurveType.RightCurve:
				var middleRight = middle + (directionRight * multiplier);
				bezierPoints = new List<Vector3>() { startPos, middleRight, endPos };
				break;
			case Game.CurveType.Straight:
				bezierPoints = new List<Vector3>() { startPos, endPos };
				break;
		}

		if (res.Height > 0)
		{
			// For a quadratic curve the apex sits halfway to the control point, so doubling the
			// height makes the arc peak at exactly res.Height above the midpoint. Gravity is off
			// for the arc.
			var middleTop = middle + (directionTop * (res.Height * 2));
			bezierPoints = new List<Vector3>() { startPos, middleTop, endPos };

			disableGravity_ = true;
		}

		int startFrame = GameMaster.Frame;
		int moveFrame = res.MoveFrame;

		// --- Debug ---
		if (LineRender)
		{
			BezierCurve.RenderLine(gameObject, bezierPoints, moveFrame + 1);
		}

		// moveFrame + 1 points give moveFrame deltas; e.g. 10 frames give 11 points and 10 steps.
		var curvePositions = BezierCurve.GetPoints(bezierPoints, moveFrame + 1, Game.G.GameEaseToQuabetroEase(res.Ease));
		float moveDistPerFrame = (moveDistance / moveFrame);

        if (res.NoNavMesh)
        {
			SetIgnoreNavMesh(true, "MoveSkillEvent Start.");
        }

        var delta = Vector3.zero;
		bool isCancel = false;
		// frameIndex is read before the wait and its delta is added after, so move() consumes one
		// curve step per physics step.
		while (GameMaster.Frame - startFrame < moveFrame)
		{
			int frameIndex = GameMaster.Frame - startFrame;
			isCancel = await UniTask.WaitForFixedUpdate(cancellationToken).SuppressCancellationThrow();
			if (isCancel) { break; }
			delta = curvePositions[frameIndex + 1] - curvePositions[frameIndex];
			if (res.IsClashToWall)
			{
				var center = figure_.CorrectDirCenter;
				// Casts forward up to three push box radii and reports the first wall hit to the
				// view model.
				var dirtance = pushBoxRadius_ + (pushBoxRadius_ * 2.0f);  //ちょん太4.0がジャンプすると死んでいたので
				var ray = new Ray(center.position, transform_.forward);
				int size = Physics.SphereCastNonAlloc(ray, pushBoxRadius_ * 0.9f, isClashToWallCastBuffer_, dirtance, LayerTagPack.FieldLayerMask);
				for (int i = 0; i < size; i++)
				{
					if (isClashToWallCastBuffer_[i].transform.IsWall())
					{
						figureViewModel_.ClashToWall();
						break;
					}
				}
			}
			if (res.IsMoveInRotateDir)
			{
				var trackDelta = transform_.forward * moveDistPerFrame;
				delta.x = trackDelta.x;
				delta.z = trackDelta.z;
			}

			// Checked after the rotate-direction override, so it wins when both flags are set.
			if (res.IsMoveInMoveDir)
			{
				var trackDelta = figureRotationalMoveVelocity_ * moveDistPerFrame;
				delta.x = trackDelta.x;
				delta.z = trackDelta.z;
			}
			accelerateByDistance(delta);
		}

		if(!isCancel)
		{
			// Turns the last per-frame drop into fall time so falling continues at that speed.
			// Example: delta.y -0.05, gravity -9.81 and step 0.02 give 0.255 s, i.e. -2.5 per
			// second, which is -0.05 / 0.02.
			if (delta.y < 0 && !figureData_.OnGround)
			{
				gravityAccelerationTotalSeconds_ = delta.y / (Physics.gravity.y * Time.deltaTime);
			}
		}

		if (res.NoNavMesh)
		{
			SetIgnoreNavMesh(false, "MoveSkillEvent End.");
		}

		// Reached on both normal end and cancellation, because the wait suppresses the cancel
		// exception.
		disableGravity_ = false;
	}

	public void SetIgnoreNavMesh(bool value, string text)
    {
		// The text is used only in the log line.
		Logger.Log(() => $"{text} IgnoreNavMesh: {Agent.enabled} > {value}", className + "_SwitchAgent");
		ignoreNavMesh_ = value;
	}

	/// <summary>
	/// Rotates the stick input by the camera yaw so input directions are camera-relative.
	/// </summary>
	private Vector3 figureRotationalMoveVelocity_ => Quaternion.Euler(0, GameMaster.ReadField.Camera.Rotation, 0) * figureData_.MoveVelocity.ToUnity();

	async UniTask onRotateSkillEvent(RotateSkillEventResponse res, CancellationToken cancellationToken)
	{
		if (!res.IsValidRotate)
			return;
		var startMoveVelocity = figureRotationalMoveVelocity_;
		int startFrame = GameMaster.Frame;
		while (GameMaster.Frame - startFrame < res.RotateFrame)
		{
            var quaternion = Quaternion.identity;
			if (res.IsFixed)
			{
                // With Degree 0 and a known target, the figure copies the target's rotation;
                // otherwise it spins Degree / RotateFrame per frame, e.g. 90 over 10 frames gives
                // 9 degrees each.
                if (res.Degree == 0f && gameBoard_.TryGetFigure(res.TargetFigureId, out var target))
                    quaternion = target.Transform.rotation;
                else
				    quaternion = transform_.rotation * Quaternion.Euler(Vector3.up * (res.Degree / res.RotateFrame));
			}
			else if (res.IsMoveRotate)
			{
				if (!figureData_.MoveVelocity.IsZero)
				{
					// Faces the current input, capped at Degree per frame when Degree is positive.
					quaternion = Quaternion.LookRotation(figureRotationalMoveVelocity_);
					if (res.Degree > 0)
					{
						quaternion = Quaternion.RotateTowards(transform_.rotation, quaternion, res.Degree);
					}
				}
			}
			else if (res.TargetFigureId != 0)
			{
				quaternion = rotateTowards(res.TargetFigureId, res.Degree);
			}
			else
            {
				// Uses the input captured when the event started, not the live input.
				if (!startMoveVelocity.IsZero())
				{
					quaternion = Quaternion.RotateTowards(transform_.rotation, Quaternion.LookRotation(startMoveVelocity), res.Degree);
				}
            }

			// Identity means no rotation for that frame.
			if (quaternion != Quaternion.identity)
            {
				updateRotation(quaternion);
            }

			await UniTask.WaitForFixedUpdate(cancellationToken);
		}
	}

	async UniTask onHitbackEvent(HitbackEventResponse res, System.Threading.CancellationToken cancellationToken)
	{
		if (DisableHitbackMove) return;
		if (res.HasHitback && res.IsValidMoveFrame)
		{
			if (LineRender)
			{
				//線を描く
				renderLine(res.HitbackDisplacementPerFrame);
			}

			if (res.HitbackInfo.LookAtTarget)
			{
				// Faces opposite the first displacement, toward where the hit came from.
				Vector3 lookAt = -1.0f * res.HitbackDisplacementPerFrame[0].ToUnity();
				lookAt.y = 0;
				Quaternion quaternion = Quaternion.RotateTowards(transform_.rotation, Quaternion.LookRotation(lookAt), 360);
				updateRotation(quaternion);
			}

			/** ナビメッシュを使わないで移動 
			 * - 地面から落下しそうになり、移動処理で落としきのような対策をしており、
			 * ナビメッシュから浮きつつ移動するためドロップさせるとここで地面に打ち付けるバグが(大体30%) */
			bool noNavMesh = !res.HitbackInfo.UseNavMeshSupport;
			if (noNavMesh)
			{
				SetIgnoreNavMesh(true, "HitbackEvent Start.");
			}

			// The finally block restores navmesh clamping even when the move is cancelled.
			try
			{
				await move(res.HitbackDisplacementPerFrame, cancellationToken);
			}
			finally
			{
				if (noNavMesh)
				{
					SetIgnoreNavMesh(false, "HitbackEvent End.");
				}
			}
		}
	}

	/// <summary>
	/// Debug aid that draws the cumulative hitback path from the current position.
	/// </summary>
	private void renderLine(List<Game.QuabetroVector3> velocityPerFrame)
	{
		var posList = new List<Vector3>();
		var pos = transform_.position;
		foreach (var velocity in velocityPerFrame)
		{
			pos += velocity.ToUnity();
			posList.Add(pos);
		}
		var lineRenderer = UnityExtensions.AddLineRender(gameObject);
		lineRenderer.positionCount = posList.Count;
		lineRenderer.SetPositions(posList.ToArray());
	}

	private async UniTask move(List<Game.QuabetroVector3> displacementPerFrame, CancellationToken cancellationToken)
	{
		int startFrame = GameMaster.Frame;
		int moveFrame = displacementPerFrame.Count;
		// The entry is chosen by elapsed GameMaster.Frame count, not by a loop counter. When the
		// frame advances by one per wait, the last index read is Count - 1.
		while (GameMaster.Frame - startFrame + 1 < moveFrame)
		{
			await UniTask.WaitForFixedUpdate(cancellationToken);
			var displacement = displacementPerFrame[GameMaster.Frame - startFrame];
            accelerateByDistance(displacement.ToUnity());
		}
	}

	#region For RichAI

	public void SetTarget(Transform target)
	{
		clearMarker();
		// The marker is placed at the target's current position, but the setter follows the target
		// transform itself.
		destinationMarker_ = MarkerManager.Instance.Create(name + " の移動目標", target.position);
		destinationSetter_.target = target;
	}
	public void SetDestination(Vector3 positoon)
	{
		// An existing marker is reused by moving it; otherwise a new one is created and the agent
		// follows it.
		if (destinationMarker_ != null)
		{
			destinationMarker_.transform.position = positoon;
		}
		else
		{
			destinationMarker_ = MarkerManager.Instance.Create(name + " の移動目標", positoon);
			destinationSetter_.target = destinationMarker_.transform;
		}
	}

	private void clearMarker()
	{
		if (destinationSetter_ != null)
		{
			destinationSetter_.target = null;
		}

		// The setter target is cleared before the marker is released, so the agent does not follow
		// a released object.
		if (destinationMarker_ == null) { return; }
		MarkerManager.Instance.Release(destinationMarker_);
		destinationMarker_ = null;
	}

	#endregion

	// --- Debug ---

	void OnDrawGizmos()
	{
		if (DebugOnGround)
		{
			var (onGround, angle) = isOnGround();
			Color rayColor = (onGround) ? Color.green : Color.red;
			Gizmos.color = rayColor;
			// Draws every slot of the shared buffer, including entries left over from earlier
			// casts.
			foreach (var hit in onGroundSphereCastBuffer_)
			{
				Gizmos.DrawWireSphere(transform_.position - transform_.up * hit.distance, pushBoxRadius_);
			}
		}
	}
}
