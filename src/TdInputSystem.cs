/*
 * Builds a Unity Input System PlayerInput at runtime from master-data key mappings and forwards
 * action callbacks to TdInputActionManager. Creating a figure attaches PlayerInput with an empty
 * action asset and starts the "Battle" map, and each operation-mode change switches to the map
 * named after the mode. A map is built the first time it is switched to, and its actions are
 * grouped into layers named by the prefix before "/". When enabled actions share a control, the
 * layer enabled most recently wins. Public methods let a controller settings page capture, clear
 * and apply rebinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Master;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Switch;
using UnityEngine.InputSystem.XInput;
using Quabetro.Middleware;
using Game;

internal class TdInputSystem : MonoBehaviour
{
	private PlayerInput playerInput_ = default(PlayerInput);
	private TdInputActionManager tdInputActionManager_ = default(TdInputActionManager);
	/// <summary>
	/// Maps a layer name to the GameMaster.Frame at which it was last enabled; disabling never
	/// removes an entry, and a layer never enabled reads as 0 in validInputAction.
	/// </summary>
	private Dictionary<string, int> actionLayerEnabledFrame_ = new Dictionary<string, int>();
	/// <summary>
	/// Scanned in this order by getGamepadButtonPath, so if two buttons go down in the same frame,
	/// the earlier entry (for example the D-pad before the face buttons) is reported.
	/// </summary>
	private GamepadButton[] gamepads_ = new GamepadButton[14]
	{
		GamepadButton.DpadUp,
		GamepadButton.DpadDown,
		GamepadButton.DpadLeft,
		GamepadButton.DpadRight,
		GamepadButton.North,
		GamepadButton.East,
		GamepadButton.South,
		GamepadButton.West,
		GamepadButton.LeftShoulder,
		GamepadButton.RightShoulder,
		GamepadButton.Start,
		GamepadButton.Select,
		GamepadButton.LeftTrigger,
		GamepadButton.RightTrigger
	};
	/// <summary>
	/// Starts at 0, so the first update that sees any device runs the gamepad scan.
	/// </summary>
	private int inputDeviceCount_;

	private void Awake()
	{
		// Runs every frame, but enableOnlyOneGamepad does real work only when the device count
		// changes.
		Observable.EveryUpdate().Subscribe(delegate
		{
			enableOnlyOneGamepad();
		}).AddTo(base.gameObject);
		// initInputSystem must run before switchActionMap, which reads playerInput_ and
		// tdInputActionManager_.
		GameMaster.GameBoard.OnCreateFigureByPlayer.Subscribe(delegate(Command.CreateFigureResponse res)
		{
			initInputSystem(res.FigureViewModel);
		}).AddTo(base.gameObject);
		GameMaster.Player.OnChangeOperationMode.Subscribe(delegate(Player.OperationMode mode)
		{
			switchActionMap(mode.ToString());
		}).AddTo(base.gameObject);
	}

	/// <summary>
	/// Keeps only the first Gamepad or Joystick in InputSystem.devices enabled and leaves keyboards
	/// and mice alone. For example, plugging in a second pad raises the count from 3 to 4, and the
	/// pad listed second is disabled. Swapping one device for another leaves the count unchanged,
	/// so no rescan happens.
	/// </summary>
	private void enableOnlyOneGamepad()
	{
		if (inputDeviceCount_ != InputSystem.devices.Count)
		{
			inputDeviceCount_ = InputSystem.devices.Count;
			bool isFirstGamepad = true;
			foreach (InputDevice device in InputSystem.devices)
			{
				if (!(device is Gamepad) && !(device is Joystick))
				{
					continue;
				}
				if (isFirstGamepad)
				{
					isFirstGamepad = false;
					if (!device.enabled)
					{
						InputSystem.EnableDevice(device);
					}
				}
				else
				{
					InputSystem.DisableDevice(device);
				}
			}
		}
	}

	private void initInputSystem(FigureViewModel figureViewModel)
	{
		playerInput_ = base.gameObject.AddComponentSingle<PlayerInput>();
		// Starts with no action maps; switchActionMap adds each map on demand. InvokeCSharpEvents
		// means input reaches this class only through the per-action started/performed/canceled
		// handlers attached in addInputActionsIntoActionMap.
		playerInput_.actions = ScriptableObject.CreateInstance<InputActionAsset>();
		playerInput_.notificationBehavior = PlayerNotifications.InvokeCSharpEvents;
		tdInputActionManager_ = base.gameObject.AddComponentSingle<TdInputActionManager>();
		tdInputActionManager_.SetFigureViewModel(figureViewModel);
		switchActionMap("Battle");
	}

	private void switchActionMap(string actionMapName)
	{
		// Switching to the map that is already current returns early, so its enabled layers and
		// their frames stay as they are.
		if (playerInput_.currentActionMap != null && playerInput_.currentActionMap.name == actionMapName)
		{
			return;
		}
		tdInputActionManager_.SwitchActionMapInit();
		if (playerInput_.currentActionMap != null)
		{
			playerInput_.currentActionMap.Disable();
		}
		// Each map is built once and reused. Later switches find it by name and skip
		// addInputActionsIntoActionMap, so handlers are never attached twice.
		if (playerInput_.actions.FindActionMap(actionMapName) == null)
		{
			InputActionMap inputActionMap = playerInput_.actions.AddActionMap(actionMapName);
			addInputActionsIntoActionMap(inputActionMap);
		}
		playerInput_.SwitchCurrentActionMap(actionMapName);
		// SwitchCurrentActionMap enables every action of the new map. So all layers are disabled
		// first, and then only the master-data default layers are enabled, which also stamps their
		// enable frame.
		disableActionLayers("All");
		string[] defaultLayers = Game.G.FindInputMapDefaultLayerById(actionMapName).Layers.ToArray();
		log("Switch action map " + actionMapName + ", layers: " + string.Join(", ", defaultLayers));
		enableActionLayers(defaultLayers);
	}

	/// <summary>
	/// An action is looked up by name before being added, so two mappings with the same name share
	/// one action and each adds its own binding and handlers. The path is split on commas: one part
	/// gives a plain binding or the WASD composite, two give ButtonWithOneModifier, and three give
	/// ButtonWithTwoModifiers. For example, "&lt;Keyboard&gt;/e,&lt;Keyboard&gt;/shift" binds e as
	/// Button and shift as Modifier. Four or more parts throw NotImplementedException.
	/// </summary>
	private void addInputActionsIntoActionMap(InputActionMap map)
	{
		foreach (Master.InputKeyMapping item in Game.G.FindInputKeyMappingById(map.name))
		{
			log($"Add input action: {item.Name} ({item.UnityInputActionType}).");
			InputAction inputAction = map.FindAction(item.Name);
			if (inputAction == null)
			{
				inputAction = map.AddAction(item.Name, item.UnityInputActionType, null, item.Interaction);
			}
			string[] paths = item.Path.Split(",");
			bool drivesLeftDirection = false;
			if (paths.Length == 1)
			{
				if (item.Path == "wasdKeyboard")
				{
					inputAction.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")
						.With("Left", "<Keyboard>/a")
						.With("Right", "<Keyboard>/d");
					drivesLeftDirection = true;
				}
				else
				{
					inputAction.AddBinding(item.Path);
					// Only WASD or a path ending in "leftStick" feeds the left direction.
					drivesLeftDirection = item.Path.EndsWithFast("leftStick");
				}
			}
			else if (paths.Length == 2)
			{
				inputAction.AddCompositeBinding("ButtonWithOneModifier").With("Button", paths[0]).With("Modifier", paths[1]);
			}
			else
			{
				if (paths.Length != 3)
				{
					throw new NotImplementedException($"[{GetType()}] 未対応入力パス {item.Path}");
				}
				inputAction.AddCompositeBinding("ButtonWithTwoModifiers").With("Button", paths[0]).With("Modifier1", paths[1])
					.With("Modifier2", paths[2]);
			}
			// A binding saved from the controller page (ReflectChanges) overrides master data's path.
			IReadOnlyInputActionBinding saved = Home.Info.InputActionBindings.FirstOrDefault((IReadOnlyInputActionBinding binding) => binding.ActionName == item.Id + "/" + item.ActionName);
			if (saved != null && saved.BindingPath != item.Path)
			{
				inputAction.ApplyBindingOverride(saved.BindingPath);
			}
			if (item.Operation.Valid())
			{
				inputAction.started += execOperation(item.Operation);
				inputAction.performed += execOperation(item.Operation);
				inputAction.canceled += execOperation(item.Operation);
			}
			if (!string.IsNullOrEmpty(item.CustomAction))
			{
				inputAction.started += execCustomAction(item);
				inputAction.performed += execCustomAction(item);
				inputAction.canceled += execCustomAction(item);
			}
			inputAction.started += execActionKey(item);
			inputAction.performed += execActionKey(item);
			inputAction.canceled += execActionKey(item);
			if (drivesLeftDirection)
			{
				inputAction.started += execSetLeftDirection;
				inputAction.performed += execSetLeftDirection;
				inputAction.canceled += execSetLeftDirection;
			}
			// The suffix is checked on the whole comma-joined path, so a composite whose last part
			// ends in "rightStick" also counts.
			if (item.Path.EndsWithFast("rightStick"))
			{
				inputAction.started += execSetRightDirection;
				inputAction.performed += execSetRightDirection;
				inputAction.canceled += execSetRightDirection;
			}
		}
	}

	/// <summary>
	/// "All" expands to every layer listed in master data for the current map. A layer is the
	/// action name up to its first "/", so "Battle/Attack" is in layer "Battle". Every action name
	/// must contain "/", or Substring throws. The frame is stamped for each requested layer, even
	/// one with no actions in this map.
	/// </summary>
	private void enableActionLayers(params string[] layers)
	{
		log("Enable action layers " + string.Join(", ", layers) + ".");
		HashSet<string> layerSet = new HashSet<string>(layers);
		if (layerSet.Contains("All"))
		{
			IEnumerable<string> mappedLayers = from action in Game.G.FindInputKeyMappingById(playerInput_.currentActionMap.name)
				select action.Layer;
			layerSet = new HashSet<string>(mappedLayers);
		}
		foreach (InputAction inputAction in playerInput_.currentActionMap.actions)
		{
			string layer = inputAction.name.Substring(0, inputAction.name.IndexOf("/"));
			if (layerSet.Contains(layer))
			{
				log("Action <" + inputAction.name + "> has been enabled.");
				inputAction.Enable();
			}
		}
		foreach (string layer in layerSet)
		{
			actionLayerEnabledFrame_[layer] = GameMaster.Frame;
		}
	}

	/// <summary>
	/// Leaves actionLayerEnabledFrame_ untouched, so a disabled layer keeps its last enable frame
	/// for later comparisons.
	/// </summary>
	private void disableActionLayers(params string[] layers)
	{
		log("Disable action layers " + string.Join(", ", layers));
		HashSet<string> layerSet = new HashSet<string>(layers);
		if (layerSet.Contains("All"))
		{
			IEnumerable<string> mappedLayers = from action in Game.G.FindInputKeyMappingById(playerInput_.currentActionMap.name)
				select action.Layer;
			layerSet = new HashSet<string>(mappedLayers);
		}
		foreach (InputAction inputAction in playerInput_.currentActionMap.actions)
		{
			string layer = inputAction.name.Substring(0, inputAction.name.IndexOf("/"));
			if (layerSet.Contains(layer))
			{
				log("Action <" + inputAction.name + "> has been disabled.");
				inputAction.Disable();
			}
		}
	}

	private void execSetLeftDirection(InputAction.CallbackContext context)
	{
		if (validInputAction(context))
		{
			tdInputActionManager_.SetLeftDirection(context);
		}
	}

	private void execSetRightDirection(InputAction.CallbackContext context)
	{
		if (validInputAction(context))
		{
			tdInputActionManager_.SetRightDirection(context);
		}
	}

	/// <summary>
	/// Only EnableLayerByHold is handled, and other operation types do nothing. started enables the
	/// listed layers and canceled disables them, so they stay active only while the control is
	/// held; performed changes nothing.
	/// </summary>
	private Action<InputAction.CallbackContext> execOperation(List<InputOperationCode> operations)
	{
		return delegate(InputAction.CallbackContext context)
		{
			if (validInputAction(context))
			{
				foreach (InputOperationCode operation in operations)
				{
					switch (operation.Type)
					{
					case InputOperationType.EnableLayerByHold:
						if (context.started)
						{
							enableActionLayers(operation.Layers.ToArray());
						}
						else if (context.canceled)
						{
							disableActionLayers(operation.Layers.ToArray());
						}
						break;
					}
				}
			}
		};
	}

	private Action<InputAction.CallbackContext> execActionKey(InputKeyMapping inputKeyMapping)
	{
		return delegate(InputAction.CallbackContext context)
		{
			if (validInputAction(context))
			{
				tdInputActionManager_.ExecInputActionKey(inputKeyMapping, context);
			}
		};
	}

	private Action<InputAction.CallbackContext> execCustomAction(InputKeyMapping action)
	{
		return delegate(InputAction.CallbackContext context)
		{
			if (validInputAction(context))
			{
				if (action.Option.Valid())
				{
					// Only the first Option element is passed on.
					tdInputActionManager_.ExecInputAction(action.CustomAction, context, action.Option[0]);
				}
				else
				{
					tdInputActionManager_.ExecInputAction(action.CustomAction, context);
				}
			}
		};
	}

	/// <summary>
	/// Decides whether this callback may act when another enabled action in the current map is
	/// bound to the same control. The device segment is cut from the control path:
	/// "/Keyboard/space" gives startIndex 10 and contextPath "space". Bindings are matched against
	/// binding.path, which is the path before any override. Composite part bindings are included,
	/// for example "&lt;Keyboard&gt;/w".
	/// </summary>
	private bool validInputAction(InputAction.CallbackContext context)
	{
		if (playerInput_.currentActionMap == null || context.phase == InputActionPhase.Disabled)
		{
			return false;
		}
		int startIndex = context.control.path.IndexOf("/", 1) + 1;
		string contextPath = context.control.path.Substring(startIndex);
		IEnumerable<string> clashingActions = from binding in playerInput_.currentActionMap.bindings
			where binding.path.EndsWithFast("/" + contextPath)
			where playerInput_.currentActionMap.FindAction(binding.action).enabled
			where binding.action != context.action.name
			select binding.action;
		if (clashingActions.Valid())
		{
			// The winner starts as this action's layer and is replaced only by a strictly newer
			// enable frame. For example, Battle enabled at 100 and Menu at 250 means a Battle
			// action clashing with a Menu action returns false. Equal frames, including a clash
			// inside the same layer, let both actions run.
			string currentLayer = context.action.name.Substring(0, context.action.name.IndexOf("/"));
			IEnumerable<string> clashingLayers = clashingActions.Select((string action) => action.Substring(0, action.IndexOf("/")));
			string winningLayer = currentLayer;
			foreach (string layer in clashingLayers)
			{
				actionLayerEnabledFrame_.TryGetValue(layer, out var layerFrame);
				actionLayerEnabledFrame_.TryGetValue(winningLayer, out var winningFrame);
				if (layerFrame > winningFrame)
				{
					winningLayer = layer;
				}
			}
			bool currentLayerWins = winningLayer == currentLayer;
			if (currentLayerWins)
			{
				log($"{context.action.name} has {clashingActions.Count()} duplicated paths." + "\n" + string.Join("\n", clashingActions));
			}
			return currentLayerWins;
		}
		return true;
	}

	/// <summary>
	/// Moves the current binding into the Last fields and blanks BindingName while BindingPath is
	/// kept. It then waits until a frame in which no button of the chosen device type is newly
	/// pressed.
	/// </summary>
	public async UniTask<ControllerDataDisplayComponent> ClearButton(ControllerSettingPage.ControllerSettingType type, ControllerDataDisplayComponent data)
	{
		data.LastBindingName = data.BindingName;
		data.LastBindingPath = data.BindingPath;
		data.BindingName = string.Empty;
		await exitButtonAll(type);
		return data;
	}

	private async UniTask exitButtonAll(ControllerSettingPage.ControllerSettingType type)
	{
		bool exit = false;
		// Checks once per frame, starting in the calling frame. The destroy token cancels the wait
		// when this object is destroyed.
		while (!exit)
		{
			string path = getInputDeviceButtonPath(type);
			exit = string.IsNullOrEmpty(path);
			await UniTask.Yield(cancellationToken: this.GetCancellationTokenOnDestroy());
		}
	}

	/// <summary>
	/// First stores the bindings through Home, so addInputActionsIntoActionMap picks them up when a
	/// map is rebuilt. It then applies them to the live actions. An action is the first one whose
	/// name contains data.ActionName. "wasdKeyboard" adds a new composite binding rather than an
	/// override.
	/// </summary>
	public void ReflectChanges(string map, List<ControllerDataDisplayComponent> dataList)
	{
		Home instance = Home.Instance;
		InputActionMap inputActionMap = getInputActionMap(map);
		instance.UpdateInputActionBindings(dataList.Select((ControllerDataDisplayComponent data) => data.ToInputActionBindings()).ToList());
		foreach (ControllerDataDisplayComponent data in dataList)
		{
			InputAction action = inputActionMap.actions.Where((InputAction action) => action.name.Contains(data.ActionName)).FirstOrDefault();
			if (data.BindingPath == "wasdKeyboard")
			{
				action.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")
					.With("Left", "<Keyboard>/a")
					.With("Right", "<Keyboard>/d");
			}
			else
			{
				action.ApplyBindingOverride(data.BindingPath);
			}
		}
	}

	private InputActionMap getInputActionMap(string map)
	{
		// Matches a map whose name contains the argument; Single throws unless exactly one map
		// matches.
		return playerInput_.actions.actionMaps.Where((InputActionMap actionMap) => actionMap.name.IndexOf(map) >= 0).Single();
	}

	/// <summary>
	/// Waits for the first newly pressed button, then takes the display name from the master
	/// InputKeyBinding found for that path.
	/// </summary>
	public async UniTask<ControllerDataDisplayComponent> ChangeButton(ControllerSettingPage.ControllerSettingType controllerType, ControllerDataDisplayComponent data)
	{
		string path = await getInputButton(controllerType);
		Master.InputKeyBinding inputActionBinding = Game.G.FindInputKeyBindingByPath(path);
		data.BindingName = inputActionBinding.Id;
		data.BindingPath = path;
		return data;
	}

	private async UniTask<string> getInputButton(ControllerSettingPage.ControllerSettingType type)
	{
		bool exist = true;
		string path = string.Empty;
		while (exist)
		{
			path = getInputDeviceButtonPath(type);
			// Whitespace counts as nothing pressed, so the loop keeps yielding a frame at a time
			// until a real path arrives.
			exist = string.IsNullOrWhiteSpace(path);
			await UniTask.Yield(cancellationToken: this.GetCancellationTokenOnDestroy());
		}
		return path;
	}

	private string getInputDeviceButtonPath(ControllerSettingPage.ControllerSettingType type)
	{
		Gamepad gamepad = Gamepad.current;
		Keyboard keyboard = Keyboard.current;
		Mouse mouse = Mouse.current;
		string path = string.Empty;
		// Gamepad mode scans only the current gamepad. Any other mode tries the keyboard first and
		// the mouse only if no key was pressed.
		if (type == ControllerSettingPage.ControllerSettingType.Gamepad)
		{
			return getGamepadButtonPath(gamepad);
		}
		path = getKeyboardButtonPath(keyboard);
		if (string.IsNullOrEmpty(path))
		{
			path = getMouseButtonPath(mouse);
		}
		return path;
	}

	private string getGamepadButtonPath(Gamepad gamepad)
	{
		if (gamepad == null)
		{
			return string.Empty;
		}
		foreach (GamepadButton gamepadButton in gamepads_)
		{
			if (gamepad[gamepadButton].wasPressedThisFrame)
			{
				string path = gamepad[gamepadButton].path;
				string name = gamepad.name;
				string deviceGroup = getDeviceGroup(gamepad.device);
				// Turns a device-specific path into a layout path. For example,
				// "/DualShock4GamepadHID/buttonSouth" becomes "<Gamepad>/buttonSouth". Gamepads
				// outside the three known types keep the raw path.
				path = ((deviceGroup != null) ? path.Replace("/" + name + "/", "<" + deviceGroup + ">/") : path);
				return path;
			}
		}
		return string.Empty;
	}

	private string getKeyboardButtonPath(Keyboard keyboard)
	{
		foreach (UnityEngine.InputSystem.Controls.KeyControl allKey in keyboard.allKeys)
		{
			if (allKey.wasPressedThisFrame)
			{
				string path = allKey.path;
				string name = keyboard.name;
				// Uses the device's own name as the layout, so "/Keyboard/space" becomes
				// "<Keyboard>/space".
				path = ((name != null) ? path.Replace("/" + name + "/", "<" + name + ">/") : path);
				return path;
			}
		}
		return string.Empty;
	}

	private string getMouseButtonPath(Mouse mouse)
	{
		// Fixed order: back, forward, left, middle, right. The first one pressed this frame is
		// reported.
		List<UnityEngine.InputSystem.Controls.ButtonControl> list = new List<UnityEngine.InputSystem.Controls.ButtonControl>(5);
		list.Add(mouse.backButton);
		list.Add(mouse.forwardButton);
		list.Add(mouse.leftButton);
		list.Add(mouse.middleButton);
		list.Add(mouse.rightButton);
		foreach (UnityEngine.InputSystem.Controls.ButtonControl button in list)
		{
			if (button.wasPressedThisFrame)
			{
				string path = button.path;
				string name = mouse.name;
				path = ((name != null) ? path.Replace("/" + name + "/", "<" + name + ">/") : path);
				return path;
			}
		}
		return string.Empty;
	}

	private string getDeviceGroup(InputDevice device)
	{
		// XInput, DualShock and Switch Pro controllers map to "Gamepad", Keyboard to "Keyboard"
		// and Mouse to "Mouse". Anything else gives null, which makes getGamepadButtonPath keep
		// the raw path.
		return (device is XInputController or DualShockGamepad or SwitchProControllerHID) ? "Gamepad" : ((!(device is Keyboard)) ? (device is Mouse ? "Mouse" : null) : "Keyboard");
	}

	private void log(string value)
	{
		// The tag carries the current game frame, which lines log entries up with the frames
		// stored in actionLayerEnabledFrame_.
		Logger.Log(value, $"{GameMaster.Frame}:InputSystem");
	}
}
