/*
 * Process entry that changes one shader property on a character's materials, either instantly or
 * as a timed fade. Execute looks up an optional renderer by key through the pack's mesh operator
 * and builds a float or colour operation from the selector. It then hands that operation to the
 * pack's material operator. WaitProcess is true only for fades with the wait flag set, so instant
 * sets and unwaited fades run alongside later entries.
 */
using Common.MultiAttributeValue;
using NaughtyAttributes;
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;

namespace FigureEffectMediator.ProcessImplement
{
	[System.Serializable]
	public class MaterialSettingMediator : ISettingMediator
	{
		[SerializeField]
		[LabelAttribute("Meshの(Key or 名前)")]
		[InfoBoxAttribute("Meshに付けているMaterialに対する操作")]
		[AllowNestingAttribute]
		private string meshKey_;

		[SerializeField]
		[LabelAttribute("マテリアル操作")]
		[AllowNesting]
		private MaterialOperatorSelector materialOperatorSelector_;

		[SerializeField]
		[LabelAttribute("フェイド処理ですか")]
		[AllowNesting]
		private bool isFade_;

		[SerializeField]
		[LabelAttribute("フェイド完成する前に待つ")]
		[ShowIf("isFade_")]
		[AllowNesting]
		private bool waitFade_;

		[SerializeField]
		[LabelAttribute("時間")]
		[ShowIf("isFade_")]
		[AllowNesting]
		private CommonTimeSetting time_;

		public bool WaitProcess {
			get
			{
				// waitFade_ counts only when isFade_ is set. An instant set finishes synchronously
				// inside Execute, so nothing would be gained by waiting on it.
				if(!isFade_)
				{
					return false;
				}

				return waitFade_;
			}
		}

		public async UniTask Execute(CharacterSystem.CharacterOperatorPack operatorPack, CancellationToken cancel)
		{
			Debug.Log($"Do Material Process {materialOperatorSelector_.ShaderPropertyName} Value: {materialOperatorSelector_.GoalValue}");
			CharacterSystem.IMaterialOperator materialOperator = operatorPack.MaterialOperator;
			// mesh is null when no key is set or the lookup gives no renderer, and it is passed
			// into the operation as it is.
			Renderer mesh = getSpecifyMesh(operatorPack.MeshOperator);

			switch(materialOperatorSelector_.OperatorSelection)
			{
				case MaterialOperatorSelector.OperatorType.Float:
					{
						CharacterSystem.MaterialOperation<float> operation = materialOperatorSelector_.GetFloatOperation();
						operation.Mesh = mesh;
						await process(materialOperator, operation, cancel);
						break;
					}

				case MaterialOperatorSelector.OperatorType.Color:
					{
						CharacterSystem.MaterialOperation<Color> operation = materialOperatorSelector_.GetColorOperation();
						operation.Mesh = mesh;
						await process(materialOperator, operation, cancel);
						break;
					}

				default:
					{
						Debug.LogError($"操作の最終値取るエラー:{materialOperatorSelector_.OperatorSelection}");
						break;
					}
			}
		}

		/// <summary>
		/// Generic so float and colour operations share one fade-or-set choice. time_ is read only
		/// when fading.
		/// </summary>
		private async UniTask process<T>(CharacterSystem.IMaterialOperator materialOperator, CharacterSystem.MaterialOperation<T> operation, CancellationToken cancel)
		{
			if (isFade_)
			{
				await materialOperator.FadeProperty(operation, time_.Value, cancel);
			}
			else
			{
				materialOperator.SetProperty(operation);
			}
		}

		private Renderer getSpecifyMesh(CharacterSystem.IMeshOperator meshOperator)
		{
			if (meshKey_.IsNullOrEmpty())
			{
				return null;
			}

			meshOperator.TryGetRenderer(meshKey_, out Renderer mesh);
			return mesh;
		}
	}
}
