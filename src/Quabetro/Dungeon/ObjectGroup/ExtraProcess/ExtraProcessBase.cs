/*
 * Runs named processes against a GroupPoint on command. ExtraProcessHelper holds a GroupPoint and
 * a list of ExtraProcess components, finds the one whose ProcessName matches a command, and calls
 * its Process. Process runs the subclass's SubProcess on that GroupPoint, then each
 * AddOnExtraProcess in its list in order, so add-ons see the state SubProcess left. The concrete
 * processes toggle GroupPoint.Enable, switch the floor layer on every shader process, or swap the
 * process lists of two fade processes found or created on the GroupPoint. AutoLoad, or filling the
 * lists by hand, must happen before TryDoProcess, or lookups find nothing.
 */
namespace Quabetro.Dungeon.ObjectGroup.ExtraProcess
{
    using System.Collections.Generic;
    using NaughtyAttributes;
    using UnityEngine;
    using System.Linq;

    /// <summary>
    /// Add-on that sets the floor layer on each shader process of its own TargetGroupPoint, not on
    /// the GroupPoint the owning ExtraProcess received; it does nothing when that field reports
    /// null.
    /// </summary>
    public class ChangeFloorLayerSetting : AddOnExtraProcess
	{
        public enum FloorLayerState
        {
            Enable,
            Disable,
        }
        public GroupPoint TargetGroupPoint;

        public FloorLayerState TargetState = FloorLayerState.Disable;

        public override void AddOnProcess()
        {
            if (TargetGroupPoint.IsNull())
            {
                return;
            }

            foreach (var processes in TargetGroupPoint.ShaderProcesses)
			{
                switch(TargetState)
				{
					case FloorLayerState.Enable:
						processes.EnableFloorLayer();
                        break;

					case FloorLayerState.Disable:
						processes.DisableFloorLayer();
						break;
				}
			}
        }
    }

    /// <summary>
    /// Dispatches commands to ExtraProcess components. Both TryDoProcess overloads stop with a log
    /// when GroupPoint is unset, and they leave LastProcessedName unchanged when no process
    /// matches.
    /// </summary>
    public class ExtraProcessHelper : MonoBehaviour
    {
        [Label("拡張処理の対象")]
        public GroupPoint GroupPoint;

        [Label("拡張処理")]
        public List<ExtraProcess> ExtraProcesses = new List<ExtraProcess>();

        [Label("最後実行した処理名")]
        [ReadOnly]
        public string LastProcessedName;

        /// <summary>
        /// Inspector button that takes the GroupPoint and every ExtraProcess from this same
        /// GameObject. It clears the list first so removed components don't linger, and it does not
        /// find processes on child objects.
        /// </summary>
        [Button]
		public void AutoLoad()
		{
            GroupPoint = GetComponent<GroupPoint>();

            // 拡張プロセスをリロードする
            ExtraProcesses.Clear();
            ExtraProcesses.AddRange(GetComponents<ExtraProcess>());
        }

        public void TryDoProcess(string extraProcessCommand)
        {
            if(GroupPoint == null)
            {
                global::Logger.Log($"[{name}::ExtraProcessHelper] GroupPointは設定されていませんので、拡張プロセスの処理が中止しました ", "ExtraProcessHelper");
                return;
            }

            ExtraProcess process;
            // Compares the enum name as text, so "DoorOpenedProcess" matches a process whose
            // ProcessName is ExtraProcessCommands.DoorOpenedProcess; the match is case-sensitive
            // and the first such process in list order wins.
            if(ExtraProcesses.TryFind((i) => i.ProcessName.ToString() == extraProcessCommand, out process))
            {
                // Set before Process runs, so it names the command even if the process throws.
                LastProcessedName = extraProcessCommand;
                process.Process(GroupPoint);
            }
            else
			{
                global::Logger.Log($"[{name}::ExtraProcessHelper] 指定の処理 ({extraProcessCommand})　のCommandが見つかりませんでした! ", "ExtraProcessHelper");
            }
        }

        public void TryDoProcess(ExtraProcessCommands extraProcessCommand)
        {
            if (GroupPoint == null)
            {
                global::Logger.Log($"[{name}::ExtraProcessHelper] GroupPointは設定されていませんので、拡張プロセスの処理が中止しました ", "ExtraProcessHelper");
                return;
            }

            ExtraProcess process;
            // Same lookup as the string overload, but by enum value, with no text comparison.
            if (ExtraProcesses.TryFind((i) => i.ProcessName == extraProcessCommand, out process))
            {
                LastProcessedName = extraProcessCommand.ToString();
                process.Process(GroupPoint);
            }
            else
            {
                global::Logger.Log($"[{name}::ExtraProcessHelper] 指定の処理 ({extraProcessCommand})　のCommandが見つかりませんでした! ", "ExtraProcessHelper");
            }
        }
    }

    public interface IExtraProcess
    {
        ExtraProcessCommands ProcessName { get; set; }

        List<AddOnExtraProcess> AddOnProcess { get; set; }

        void Process(GroupPoint groupPoint);
    }

    public abstract class ExtraProcess : MonoBehaviour, IExtraProcess
    {
        public abstract ExtraProcessCommands ProcessName { get; set; }

        [field:SerializeField] public List<AddOnExtraProcess> AddOnProcess {get;set;}

        /// <summary>
        /// SubProcess runs first so that add-ons act on the GroupPoint as the main step left it.
        /// </summary>
        public void Process(GroupPoint groupPoint)
        {
            SubProcess(groupPoint);

            foreach(var addon in AddOnProcess)
            {
                addon.AddOnProcess();
            }
        }

		/// <summary>
		/// Empty by default, so in a subclass that does not override it, Process runs only the
		/// add-ons.
		/// </summary>
		public virtual void SubProcess(GroupPoint groupPoint)
        {

        }
    }

    /// <summary>
    /// 拡張プロセスのAddOn
    /// 
    /// ExtraProcessに付け足ししたい処理を追加するのに使う
    /// </summary>

    [System.Serializable]
    public abstract class AddOnExtraProcess : MonoBehaviour
	{
        /// <summary>
        /// Takes no GroupPoint, so an add-on must reach its target through its own fields.
        /// </summary>
        public virtual void AddOnProcess()
		{

		}
	}

    /// <summary>
    /// Same floor-layer switch as ChangeFloorLayerSetting, but applied to the GroupPoint passed to
    /// Process.
    /// </summary>
    public class ChangeFloorLayerSettingProcess : ExtraProcess
	{
        public enum FloorLayerState
        {
            Enable,
            Disable
        }

        /// <summary>
        /// Each subclass fixes this value in its initializer, and ExtraProcessHelper matches
        /// commands against it; ReadOnly keeps it from being edited in the inspector.
        /// </summary>
        [field: SerializeField]
        [field: Label("処理名")]
        [field: ReadOnly]
        public override ExtraProcessCommands ProcessName { get; set; } = ExtraProcessCommands.ChangeFloorLayerSettingProcess;

        public FloorLayerState TargetState = FloorLayerState.Disable;

        public override void SubProcess(GroupPoint groupPoint)
		{
            if(groupPoint == null)
            {
                return;
            }

            foreach (var processes in groupPoint.ShaderProcesses)
            {
                switch (TargetState)
                {
                    case FloorLayerState.Enable:
                        processes.EnableFloorLayer();
                        break;

                    case FloorLayerState.Disable:
                        processes.DisableFloorLayer();
                        break;
                }
            }
        }
    }

    public class DoorDefaultOnLockProcess : ExtraProcess
	{
		[field: SerializeField]
		[field: Label("処理名")]
		[field: ReadOnly]
		public override ExtraProcessCommands ProcessName { get; set; } = ExtraProcessCommands.DoorDefaultOnLockProcess;
		public override void SubProcess(GroupPoint groupPoint)
		{
			if (groupPoint == null)
			{
				return;
			}

            // The lock processes set Enable to false, and DoorOpenedProcess sets it to true.
            groupPoint.Enable = false;
        }
    }


    public class DoorOnLockedProcess : ExtraProcess
	{
		[field: SerializeField]
		[field: Label("処理名")]
		[field: ReadOnly]
		public override ExtraProcessCommands ProcessName { get; set; } = ExtraProcessCommands.DoorOnLockedProcess;
		public override void SubProcess(GroupPoint groupPoint)
		{
			if (groupPoint == null)
			{
				return;
			}

            groupPoint.Enable = false;
        }
    }

    public class DoorOpenedProcess : ExtraProcess
	{
		[field: SerializeField]
		[field: Label("処理名")]
		[field: ReadOnly]
		public override ExtraProcessCommands ProcessName { get; set; } = ExtraProcessCommands.DoorOpenedProcess;
		public override void SubProcess(GroupPoint groupPoint)
		{
			if (groupPoint == null)
			{
				return;
			}

            groupPoint.Enable = true;
        }
    }

    public class ShutterDefaultOnLockProcess : ExtraProcess
	{
		[field: SerializeField]
		[field: Label("処理名")]
		[field: ReadOnly]
		public override ExtraProcessCommands ProcessName { get; set; } = ExtraProcessCommands.ShutterDefaultOnLockProcess;
		public override void SubProcess(GroupPoint groupPoint)
		{
			if (groupPoint == null)
			{
				return;
			}

			groupPoint.Enable = false;
		}
    }

    /// <summary>
    /// Enables the GroupPoint and exchanges the process lists of its top-down arch fade and alpha
    /// fade processes, creating either fade process on the GroupPoint if it is absent.
    /// </summary>
    public class ShutterOnLockedProcess : ExtraProcess
    {
		[field: SerializeField]
		[field: Label("処理名")]
		[field: ReadOnly]
		public override ExtraProcessCommands ProcessName { get; set; } = ExtraProcessCommands.ShutterOnLockedProcess;

        public CustomCallingInfoData TopdownArchFadeData;

        public CustomCallingInfoData AlphaFadeData;

		public override void SubProcess(GroupPoint groupPoint)
		{
			// Only TopdownArchFadeData is checked here; the GroupPoint stays untouched when either
			// check fails.
			if (groupPoint == null || TopdownArchFadeData == null)
			{
				return;
			}

			groupPoint.Enable = true;

			var topdownArchFade = tryGetTargetFadeProcess(groupPoint, TopdownArchFadeData);
			var alphaFade = tryGetTargetFadeProcess(groupPoint, AlphaFadeData);

            // Copied first because the next assignment replaces the alpha list. For example, arch
            // [A] and alpha [B] end as arch [B] and alpha [A].
            var alphaListCopy = alphaFade.Data.ProcessList.ToList();
            alphaFade.Data.ProcessList = topdownArchFade.Data.ProcessList;
            topdownArchFade.Data.ProcessList = alphaListCopy;

			// Both processes are refreshed only after the exchange is complete.
			alphaFade.RefreshProcessFlag();
			topdownArchFade.RefreshProcessFlag();
		}

        /// <summary>
        /// Returns the first shader process whose process data name equals targetData's name.
        /// Otherwise it creates one with that data and an empty renderer list and appends it to the
        /// GroupPoint, so a second call with the same data finds it.
        /// </summary>
        private ShaderProcess.ObjectFadeProcess tryGetTargetFadeProcess(GroupPoint source, CustomCallingInfoData targetData)
		{
            for(int i = 0; i < source.ShaderProcesses.Count(); i++)
			{
                if(source.ShaderProcesses[i].Data.ProcessData.name == targetData.name)
				{
                    return source.ShaderProcesses[i];
				}
			}

            var fadeProcess = new ShaderProcess.ObjectFadeProcess();
            fadeProcess.Data = new ShaderProcess.ShaderFadeProcessData(targetData, new List<MeshRenderer>());

            source.ShaderProcesses.Add(fadeProcess);
            return fadeProcess;
		}
    }

	/// <summary>
	/// Same exchange as ShutterOnLockedProcess; here both lists are copied before they are
	/// assigned.
	/// </summary>
	public class ShutterOpenProcess : ExtraProcess
	{
		[field: SerializeField]
		[field: Label("処理名")]
		[field: ReadOnly]
        public override ExtraProcessCommands ProcessName { get; set; } = ExtraProcessCommands.ShutterOpenProcess;

		public CustomCallingInfoData TopdownArchFadeData;

		public CustomCallingInfoData AlphaFadeData;

		public override void SubProcess(GroupPoint groupPoint)
		{
			if (groupPoint == null || TopdownArchFadeData == null)
			{
				return;
			}

			groupPoint.Enable = true;

			var topdownArchFade = tryGetTargetFadeProcess(groupPoint, TopdownArchFadeData);
			var alphaFade = tryGetTargetFadeProcess(groupPoint, AlphaFadeData);

			var archListCopy = topdownArchFade.Data.ProcessList.ToList();
			topdownArchFade.Data.ProcessList = alphaFade.Data.ProcessList.ToList();
			alphaFade.Data.ProcessList = archListCopy;

			alphaFade.RefreshProcessFlag();
			topdownArchFade.RefreshProcessFlag();
		}

		/// <summary>
		/// Same lookup as in ShutterOnLockedProcess: the first name match, else a new fade process
		/// appended to the GroupPoint.
		/// </summary>
		private ShaderProcess.ObjectFadeProcess tryGetTargetFadeProcess(GroupPoint source, CustomCallingInfoData targetData)
		{
			for (int i = 0; i < source.ShaderProcesses.Count(); i++)
			{
				if (source.ShaderProcesses[i].Data.ProcessData.name == targetData.name )
				{
					return source.ShaderProcesses[i];
				}
			}

			var fadeProcess = new ShaderProcess.ObjectFadeProcess();
			fadeProcess.Data = new ShaderProcess.ShaderFadeProcessData(targetData, new List<MeshRenderer>());

			source.ShaderProcesses.Add(fadeProcess);
			return fadeProcess;
		}
	}
}
