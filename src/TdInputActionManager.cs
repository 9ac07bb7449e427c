/*
 * Turns pad and key events into weapon commands and calls on input-action objects.
 * SetFigureViewModel must run first: it subscribes the view model to the command stream and then
 * creates, by reflection, one instance of each concrete TdInputActionBase subclass in this
 * assembly, keyed by class name. ExecInputActionKey sends Push and Release commands and records
 * held keys, and FixedUpdate turns keys still held into Hold commands and ticks actions that need
 * per-step updates. Keyboard and mouse events are dropped unless IsInputKeyboardAndMouse is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cysharp.Threading.Tasks;
using Master;
using TdInputAction;
using UnityEngine;
using UnityEngine.InputSystem;
using Quabetro.Middleware;
using Game;
using UniRx;

public class TdInputActionManager : MonoBehaviour, ITdInputActionManager
{
	/// <summary>
	/// キーボードとマウスの入力が有効か
	/// </summary>
	public static bool IsInputKeyboardAndMouse = false;

	/// <summary>
	/// パッドのアナログスティックの遊びの長さ
	/// </summary>
	[field: SerializeField, Range(0, 1), Header("パッドの遊び")]
	public float Asobi { get; set; } = 0.1f;

	/// <summary>
	/// Keys are short class names, which ExecInputAction uses for lookup; names must be unique
	/// because Dictionary.Add throws on a duplicate key.
	/// </summary>
	private Dictionary<string, TdInputActionBase> inputActions_ = new();
	private List<ITdInputActionUpdate> tdInputActionUpdateList_ = new();
	static readonly Type baseType_ = typeof(TdInputActionBase);

	private Subject<InputWeaponAction>inputActionQueue_ = new ();
	/// <summary>
	/// Every command is passed on in the order it is sent, including several in the same fixed step.
	/// </summary>
	IObservable<InputWeaponAction>onInputAction => inputActionQueue_;
	/// <summary>
	/// Per action key, Frame holds the press frame while held and 0 after release; entries are
	/// overwritten rather than removed until SwitchActionMapInit clears them.
	/// </summary>
	private Dictionary<string, HoldingActionData> holdingActions_ = new ();
	
	/// <summary>
	/// 武器アクションのキューデータ
	/// </summary>
	private struct InputWeaponAction
	{
		public string ActionKey;
		public Game.ActionInputType InputType;
		public int Index;
	}

	private struct HoldingActionData
	{
		public int Index;
		public int Frame;
	}

	public static bool EditorPauseEnable = false;
	private IFigureViewModel figureViewModel_;

	public Directions LeftDirection { get; private set; }
	public Directions RightDirection { get; private set; }
	
	/// <summary>
	/// アクションマップが切り替わった時の処理
	/// </summary>
	public void SwitchActionMapInit()
	{
		// Dropping held keys stops Hold commands from keys pressed under the previous map.
		holdingActions_.Clear();
		figureViewModel_?.UpdateRun(false);
	}

	public void SetFigureViewModel(IFigureViewModel figureViewModel)
	{
		this.figureViewModel_ = figureViewModel;

		// Commands reach the view model in OnNext order; AddTo disposes the subscription when this
		// GameObject is destroyed.
		onInputAction
			.Subscribe(res => figureViewModel_.ActionByWeapon(res.ActionKey, res.InputType, 
				res.Index))
			.AddTo(gameObject);
		init(figureViewModel_);
	}

	private void FixedUpdate()
	{
		foreach (var (key, data) in holdingActions_)
		{
			// 長押し対応の処理
			if (data.Frame > 0 && GameMaster.Frame > data.Frame + 1)
			{
				SendWeaponActionCommand(key, Game.ActionInputType.Hold, data.Index, false);
			}
		}

		foreach (var i in tdInputActionUpdateList_)
		{
			i.Update();
		}
	}

	private void init(IFigureViewModel figureViewModel)
	{
		Assembly dll = Assembly.GetExecutingAssembly();

		Type[] inputActionTypeArray = dll.GetTypes();
		// Keeps types assignable to TdInputActionBase that are not abstract and whose name does
		// not contain the base name, which excludes the base type itself.
		inputActionTypeArray = inputActionTypeArray
			.Where(type => baseType_.IsAssignableFrom(type) && // baseType_は全入力アクションの基底クラス
			               !type.Name.Contains(baseType_.Name) && // 継承クラス型のインスタンス作成のみ
			               !type.IsAbstract) // 抽象クラスを除外する
			.ToArray(); // Type を T[] へ変換
		
		// ゲームの初期化時に呼ぶ
		foreach (var type in inputActionTypeArray)
		{
			// thisにする必要がなければnew XXXで初期化する
			var inputAction = Activator.CreateInstance(type) as TdInputActionBase;
			// CreateInstance needs a parameterless constructor; every action gets this manager,
			// and figure actions also get the view model.
			inputAction.Init(this);

			if (inputAction is TdFigureInputActionBase figureBase)
			{
				figureBase.Init(figureViewModel_);
			}
			if (inputAction is ITdInputActionUpdate updateAction)
			{
				tdInputActionUpdateList_.Add(updateAction);
			}

			inputActions_.Add(type.Name, inputAction);
		}
	}

	public void SendWeaponActionCommand(
		string actionKey,
		ActionInputType inputType, int index = 0,
		bool useLog = true)
	{
		if (useLog)
		{
			log($"ActionKey: {actionKey}, inputType: {inputType}, index: {index}");
		}

		inputActionQueue_.OnNext(new()
		{
			ActionKey = actionKey, 
			InputType = inputType, 
			Index = index,
		});
	}

	public void ExecInputActionKey(
		InputKeyMapping inputKeyMapping, 
		InputAction.CallbackContext context)
	{
		if (string.IsNullOrEmpty(inputKeyMapping.ActionKey))
		{
			return;
		}

		if (DebugIsInputKeyboardAndMouse(context))
		{
			return;
		}
		
		
		string actionKey = inputKeyMapping.ActionKey;
		// The index comes from the first option when the option list is valid, otherwise 0.
		int index = inputKeyMapping.Option.Valid() ? inputKeyMapping.Option[0].Index : 0;
		// Only started and canceled send commands; performed is ignored because FixedUpdate
		// produces Hold.
		if (context.started)
		{
			// 押した場合
			holdingActions_[actionKey] = new HoldingActionData()
			{
				Frame = GameMaster.Frame,
				Index = index
			};
			SendWeaponActionCommand(actionKey, ActionInputType.Push, index);
		}
		else if (context.performed)
		{
			// 長押い処理 毎フレーム処理行きたくないからFixedUpdateで処理
			return;
		}
		else if (context.canceled)
		{
			// 離した場合
			holdingActions_[actionKey] = new HoldingActionData()
			{
				Frame = 0,
				Index = index
			};
			SendWeaponActionCommand(actionKey, ActionInputType.Release, index);
		}
	}
	
	public void SetLeftDirection(InputAction.CallbackContext context)
	{
		var dir = context.ReadValue<Vector2>();

		LeftDirection = Direction.PadToDirection(new(dir));
	}
	
	public void SetRightDirection(InputAction.CallbackContext context)
	{
		var dir = context.ReadValue<Vector2>();

		RightDirection = Direction.PadToDirection(new(dir));
	}

	// キー入力された際にトリガーとして呼ばれる場合
	public void ExecInputAction(string actionName, InputAction.CallbackContext context, Master.InputKeyMappingOption option = null)
	{
		if (DebugIsInputKeyboardAndMouse(context))
		{
			return;
		}
		
		TdInputActionBase inputAction;
		if (!inputActions_.TryGetValue(actionName, out inputAction))
		{
			// An unknown action name throws instead of being skipped.
			throw new Exception("アクションがありません：" + actionName);
		}

		inputAction.OnAction(context, option);
	}

	bool DebugIsInputKeyboardAndMouse(InputAction.CallbackContext context)
	{
		// Returns true, meaning the event is dropped, only when keyboard and mouse input is off
		// and the event came from a Keyboard or Mouse.
		if (IsInputKeyboardAndMouse == false)
		{
			InputDevice device = context.control.device;

			if (device is Keyboard || device is Mouse)
			{
				return true;
			}
		}

		return false;
	}

	protected void log(string message)
	{
		Logger.Log($"[{GameMaster.Frame}] {message}", nameof(LogColor.InputAction));
	}
}
