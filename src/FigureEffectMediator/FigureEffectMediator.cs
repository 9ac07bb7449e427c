/*
 * Checks the configured conditions against a character's operator pack and, when none fails, runs
 * the configured processes asynchronously. Processes whose WaitProcess is true are awaited in list
 * order, so they hold back every later entry. The others start at once and are joined at the end,
 * before the optional self-release through Toybox. A separate method reparents this object under
 * the figure's "Mesh" child, binds its material body part to a painter and copies the figure's
 * outline materials onto its renderers.
 */
using CharacterSystem;
using Common;
using FigureEffectMediator.ConditionImplement;
using FigureEffectMediator.ProcessImplement;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Linq;
using Quabetro.ShaderBase;

namespace FigureEffectMediator
{
	public class FigureEffectMediator : MonoBehaviour
	{
		#region Layout setting
		[SerializeField]
		[LabelAttribute("メモ")]
		[ResizableTextAreaAttribute]
		private string memo_;

		[SerializeField]
		[LabelAttribute("処理が終わったら自動削除")]
		private bool toReleaseAfterProcess_;

		[SerializeField]
		[LabelAttribute("各条件の設定")]
		private List<ConditionSettingSelector> conditionList_;

		[SerializeField]
		[LabelAttribute("各処理の設定")]
		private List<ProcessSettingSelector> processList_;

		[SerializeField]
		[LabelAttribute("エフェクトのMeshをFigureに渡す処理")]
		private MaterialBodyPart materialBodyPart_;
		#endregion

		/// <summary>
		/// Returns false without starting anything when a condition fails. Otherwise it starts the
		/// processes fire-and-forget and returns true before they finish.
		/// </summary>
		public bool TryExecute(CharacterOperatorPack operatorPack)
		{
			if(!isValidCondition(operatorPack))
			{
				return false;
			}

			exeAllProcess(operatorPack).Forget();
			return true;
		}

		private bool isValidCondition(CharacterOperatorPack operatorPack)
		{
			foreach (ConditionSettingSelector setting in conditionList_)
			{
				ICondition condition = setting.GetCondition();

				// An entry with an unknown type gives null and neither passes nor blocks. An empty
				// condition list therefore returns true.
				if (condition == null)
				{
					continue;
				}

				if(!condition.IsValid(operatorPack))
				{
					return false;
				}
			}

			return true;
		}

		private async UniTask exeAllProcess(CharacterOperatorPack operatorPack)
		{
			List<UniTask> taskList = new List<UniTask>();

			foreach (ProcessSettingSelector process in processList_)
			{
				ISettingMediator settingMediator = process.GetSettingMediator();

				// A waiting entry, such as any DelaySetting, blocks this loop until it ends, while
				// non-waiting tasks started earlier keep running in the meantime.
				if (settingMediator.WaitProcess)
				{
					// Both branches pass the token tied to this object's destruction, so
					// destroying the object signals cancellation to every process.
					await settingMediator.Execute(operatorPack, gameObject.GetCancellationTokenOnDestroy());
				}
				else
				{
					taskList.Add(settingMediator.Execute(operatorPack, gameObject.GetCancellationTokenOnDestroy()));
				}
			}

			// The release waits for the non-waiting tasks too. If any of them throws or is
			// cancelled, this await does not complete normally and the release is skipped.
			await UniTask.WhenAll(taskList);

			if (toReleaseAfterProcess_)
			{
				Toybox.Release(gameObject);
			}
		}

		public void TryAttachMeshToFigureMaterialPainter(GameObject figureObject, MaterialPainter materialPainter)
		{
			if(materialBodyPart_ == null)
			{
				return;
			}

			transform.SetParent(figureObject.FindByName("Mesh").transform);
			materialBodyPart_.BindMaterialPainter(materialPainter);
			materialBodyPart_.AttachToMaterialPainter();

			BuffOutlineColorController outlineEffect = figureObject.GetComponent<BuffOutlineColorController>();
			if (outlineEffect == null)
			{
				return;
			}

			foreach (Renderer renderer in transform.GetComponentsInChildren<Renderer>())
			{
				// Each outline material is appended at most once per renderer. The check matches
				// by name substring, so a material instance whose name contains the original's
				// name counts as present. The whole materials array is read and then reassigned.
				if(outlineEffect.SwapingMaterial && !renderer.materials.AnyFast(mat => mat && mat.name.Contains(outlineEffect.SwapingMaterial.name)))
				{
					renderer.materials = renderer.materials.Append(outlineEffect.SwapingMaterial).ToArray();
				}

				if (outlineEffect.AnimationMaterial && !renderer.materials.AnyFast(mat => mat && mat.name.Contains(outlineEffect.AnimationMaterial.name)))
				{
					renderer.materials = renderer.materials.Append(outlineEffect.AnimationMaterial).ToArray();
				}
			}
		}
	}
}
