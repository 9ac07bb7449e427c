/*
 * Holds serializable fade settings for ObjectFadeProcess: the calling data, the renderers to fade,
 * the live fade progress, and the shader property id resolved from the data's key string. The data
 * can be filled in the inspector or through the constructor. Either way, only DataInitialize marks
 * it ready.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Quabetro.Dungeon.ObjectGroup.ShaderProcess
{
    /// <summary>
    /// Base for shader data; the empty virtual setup lets subclasses opt in.
    /// </summary>
    [Serializable]
    public abstract class ShaderProcessData : IDataInitialize
    {
        public virtual void DataInitialize(GameObject host)
        {

        }
    }

    [Serializable]
    public class ShaderFadeProcessData : ShaderProcessData
    {
        //パラメータ名の表示有無を切り替えるためのもの
        [Label("その他のパラメータ名を表示するか？")]
        public bool ShowAdvanceData = false;
        [Label("演出で使うデータ")]
        [AllowNesting]
        //インスペクターで設定されるデータ
        public CustomCallingInfoData ProcessData = null;

        [Label("同じFloorにいるかどうかの判定を飛ばすか？")]
        public bool IgnoreSameFloorCheck = false;

        [Label("演出で使うもの")]
        [AllowNesting]
        public List<MeshRenderer> ProcessList = new List<MeshRenderer>();

        //演出の状態を出すプロパティ
        [Label("現在演出の進捗")]
        [AllowNesting]
        [ReadOnly]
        public float CurrentFadeProcess = 1f;
        [field:SerializeField]
        [field:Label("データは初期化か?")]
        [field:ShowIf("ShowAdvanceData")]
        [field:ReadOnly]
        public bool IsInitialize { get; protected set; } = false;
        [Label("シェーダーKey")]
        [AllowNesting]
        [ReadOnly]
        [ShowIf("ShowAdvanceData")]
        public int ProcessShaderKey = -1;
        public ShaderFadeProcessData(CustomCallingInfoData processData, List<MeshRenderer> processList)
        {
            // With null data the object keeps its defaults: an empty list, key -1 and progress 1.
            if (processData == null)
                return;

            ProcessData = processData;
            ProcessList.AddRange(processList);

            CurrentFadeProcess = processData.DefaultValue;
            ProcessShaderKey = Shader.PropertyToID(processData.CallingOffKeyString);
        }

        public override void DataInitialize(GameObject host)
        {
            // A null ProcessData is logged and leaves the data uninitialized.
            if (ProcessData == null)
            {
                Logger.LogError($"{host.name} :ShaderFadeProcessDataのデータの初期化が失敗しました！");
                return;
            }
            // Running this again resets the progress to DefaultValue, even in the middle of a
            // fade.
            CurrentFadeProcess = ProcessData.DefaultValue;
            ProcessShaderKey = Shader.PropertyToID(ProcessData.CallingOffKeyString);

            IsInitialize = true;
        }
    }
}
