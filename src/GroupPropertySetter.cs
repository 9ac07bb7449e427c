/*
 * Pushes shared int, float, vector or color values into the MaterialPropertyBlocks of a group of
 * renderers. Awake takes a Renderer from each object in ControlObjects, resolves each ControlList
 * entry's shader property ID and records a baseline per renderer, taken from a matching
 * DefaultValueSetter entry or else from the renderer's current block. Update then runs UpdateValue
 * each frame. UpdateValue writes a public value to every renderer only when it differs from the
 * value last seen, multiplied by the baseline for int and float when MultiplyIntOrFloatValue is
 * set. One MaterialPropertyBlock is reused for every read and write.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GroupPropertySetter : MonoBehaviour
{
    [HeaderAttribute("PrpertyTypeは限定一種類一個しかできない、足りない場合同じスクリプトを足して利用してくださ")]
    public List<SetInfo> ControlList = new List<SetInfo>();

    public List<GameObject> ControlObjects = new List<GameObject>();
    private List<Renderer> targetRenderers_ = new List<Renderer>();
    public bool SetupOnAwake = false;
    public List<DefaultPropertyValue> DefaultValueSetter;

    [HeaderAttribute("Int又はFloatを利用するとき、現在の値を乗算する(Only Work on Int/Float)")]
    public bool MultiplyIntOrFloatValue;
    [Serializable]
    public class SetInfo
    {
        public PropertyType SetPropertyType;
        public string PropertyKey;
        public int PropertyKeyUid;
        public List<Renderer> ControlRenderers;
        /// <summary>
        /// Baseline per renderer instance ID, boxed as the type named by SetPropertyType;
        /// UpdateValue unboxes it only for Int and Float when multiplying.
        /// </summary>
        public Dictionary<int, object> MaterialDatas; // key: InstanceId, 
    }

    [Serializable]
    public class DefaultPropertyValue
    {
        public GameObject TargetGameobject;
        /// <summary>
        /// Set in Awake to the instance ID of the Renderer found on TargetGameobject;
        /// checkDefaultValue matches renderers against it.
        /// </summary>
        public int matId;
        public PropertyType ValueType;
        public int defaultInt;
        public float defaultFloat;
        public Vector4 defaultVertexValue;
        public Color defaultColorValue;
    }

    public enum ObjectType
    {
        Mesh,
        SkinMesh,
        Particle
    }
    public enum PropertyType
    {
        Int,
        Float,
        Vertex,
        Color,
    }
    
    /// <summary>
    /// Intで利用します
    /// </summary>
    public int IntControlValue;
    /// <summary>
    /// Floatで利用する
    /// </summary>
    public float FloatControlValue;
    public Vector4 VertexControlValue;
    public Color ColorControlValue;

    /// <summary>
    /// Last values pushed, compared with the public ones each frame; they start at zero (a clear
    /// color), so a public value left at its default is not written until it changes.
    /// </summary>
    private int intControlValue_;
    // インスペクタで指定されたfloat値を保持しておく
    private float floatControlValue_;
    private Vector4 vertexControlValue_;
    private Color colorControlValue_;
    
    /// <summary>
    /// Shared scratch block: each renderer's block is read into it before a write, so properties
    /// set elsewhere on that renderer are kept.
    /// </summary>
    private MaterialPropertyBlock props_ ;

    public void Awake()
    {
        // マテリアルプロバティボックス更新
        
        
        props_ = new MaterialPropertyBlock();
        foreach (var targetObj in ControlObjects)
        {
            if (targetObj == null)
            {
                Logger.LogWarning("[GroupPropertySetter] " + this.gameObject.name + " : ControlObject List Got Null ControlObject");
                continue;
            }
            
            try
            {
                //マテリアルがなかったらエラーが出る
                var renderer = targetObj.GetComponentSafe<Renderer>();
                // Stores this renderer's instance ID on the DefaultValueSetter entry for this
                // object before the baselines are read below.
                checkObject(targetObj, renderer.GetInstanceID());
                targetRenderers_.Add(renderer);
                //複数のrendererコンポーネントで複数のmaterial持っている場合、最初に見つけたマテリアルだけに検索を加える(renderer.materials）
            }
            catch (Exception e)
            {
                // An exception skips only this object, whose renderer is then not added; the loop
                // goes on with the rest.
                Debug.LogError("[" + gameObject.name + "] Error");
                Debug.LogError("["+gameObject.transform.GetHierarchyPath() + "]: " + e.Message);
            }
        }
        

        // With no renderer gathered, the component disables itself before ControlList is set up,
        // so Unity stops calling Update.
        if (targetRenderers_.Count < 1)
        {
            this.enabled = false;
            Logger.LogWarning(this.gameObject.name + " not found any materials!", "PropertySetter");
            return;
        }

        for (int i = 0; i < ControlList.Count; i++)
        {
            // Resets each entry so it starts from empty lists; -1 marks an ID not yet resolved,
            // which UpdateValue skips.
            ControlList[i].PropertyKeyUid = -1;
            ControlList[i].ControlRenderers = new List<Renderer>();
            ControlList[i].MaterialDatas = new Dictionary<int, object>();
        }

        foreach (var renderer in targetRenderers_)
        {
            // Reads this renderer's current block once; the baselines for every ControlList entry
            // are taken from it.
            renderer.GetPropertyBlock(props_);
            for (int i = 0; i < ControlList.Count; i++)
            {
                //バフとの連携するとき,defaultValueが同じと言う間違いが出ないように対応する
                ControlList[i].PropertyKeyUid = Shader.PropertyToID(ControlList[i].PropertyKey);

                // Every ControlList entry gets every renderer, so each entry drives the whole
                // group.
                ControlList[i].ControlRenderers.Add(renderer);

                var targetInstanceId = renderer.GetInstanceID();
                // A default from DefaultValueSetter wins over the block's current value; the boxed
                // object unboxes to the type each case expects because checkDefaultValue picks its
                // field by the same type.
                var value = checkDefaultValue(targetInstanceId, ControlList[i].SetPropertyType);
                //テキスト上の値は初期値となるため、テキスト上の初期値が存在したら追加するように変更
                switch (ControlList[i].SetPropertyType)
                {
                    case PropertyType.Int:
                        // Dictionary.Add throws on a repeated instance ID, so the same object may
                        // appear only once in ControlObjects.
                        ControlList[i].MaterialDatas.Add(targetInstanceId, value == null ? props_.GetInt(ControlList[i].PropertyKeyUid) : (int)value);
                        break;
                    case PropertyType.Float:
                        ControlList[i].MaterialDatas.Add(targetInstanceId, value == null ? props_.GetFloat(ControlList[i].PropertyKeyUid) : (float)value);
                        break;
                    case PropertyType.Vertex:
                        ControlList[i].MaterialDatas.Add(targetInstanceId, value == null ? props_.GetVector(ControlList[i].PropertyKeyUid) : (Vector4)value);
                        break;
                    case PropertyType.Color:
                        ControlList[i].MaterialDatas.Add(targetInstanceId, value == null ? props_.GetColor(ControlList[i].PropertyKeyUid) : (Color)value);
                        break;
                }
                
            }
        }
        // With SetupOnAwake the first push happens here, before the first Update.
        if (SetupOnAwake)
        {
            UpdateValue();
        }
    }

    // defaultValueの上書き
    private void checkObject(GameObject targetObject, int matId)
    {
        // No list means no defaults; otherwise the first entry whose TargetGameobject is this
        // object takes the ID, and later entries for the same object are left alone.
        if (DefaultValueSetter == null || DefaultValueSetter.Count == 0)
        {
            return;
        }

        for (int i = 0; i < DefaultValueSetter.Count; i++)
        {
            if (DefaultValueSetter[i].TargetGameobject == targetObject)
            {
                DefaultValueSetter[i].matId = matId;
                return;
            }
        }
    }

    // defaultValueの適用
    private object checkDefaultValue(int objInstanceID, PropertyType targetType)
    {
        // targetgameobjectしか必要ないので、 dictionaryでまとめていないが、大量のconvertすると効率が問題になるので注意
        foreach (var defaultValueContent in DefaultValueSetter)
        {
            // Returns the first entry whose stored ID matches, boxing the field named by the
            // requested type; null tells Awake to fall back to the block.
            if (defaultValueContent.matId == objInstanceID)
            {
                switch (targetType)
                {
                    case PropertyType.Int:
                        return defaultValueContent.defaultInt;
                    case PropertyType.Float:
                        return defaultValueContent.defaultFloat;
                    case PropertyType.Vertex:
                        return defaultValueContent.defaultVertexValue;
                    case PropertyType.Color:
                        return defaultValueContent.defaultColorValue;
                }
            }
        }
        return null;
    }

    public void Update()
    {
        UpdateValue();
    }

    private void UpdateValue()
    {
        for (int i = 0; i < ControlList.Count; i++)
        {
            //-1の場合跳ねる
            if (ControlList[i].PropertyKeyUid == -1)
            {
                continue;
            }
            switch (ControlList[i].SetPropertyType)
            {
                case PropertyType.Int:
                    // The change cache is shared by all entries of one type and updated after the
                    // first of them, so a later entry of the same type sees no change in that
                    // pass; that is why only one entry per type works.
                    if (intControlValue_ != IntControlValue)
                    {
                        foreach (var renderer in ControlList[i].ControlRenderers)
                        {
                            renderer.GetPropertyBlock(props_);
                            if (this.MultiplyIntOrFloatValue)
                            {
                                // In multiply mode a renderer without a baseline is skipped; with
                                // a baseline of 3 and IntControlValue 2, the property becomes 6.
                                if (!ControlList[i].MaterialDatas.ContainsKey(renderer.GetInstanceID()))
                                {
                                    continue;
                                }
                                props_.SetInt(ControlList[i].PropertyKeyUid, (int)ControlList[i].MaterialDatas[renderer.GetInstanceID()] * IntControlValue);
                            }
                            else
                            {
                                props_.SetInt(ControlList[i].PropertyKeyUid, IntControlValue); 
                            }
                                
                            renderer.SetPropertyBlock(props_);
                        }
                    }
                    // Recorded even when nothing changed; continue moves on to the next
                    // ControlList entry.
                    intControlValue_ = IntControlValue;
                    continue;
                case PropertyType.Float:
                    if (floatControlValue_ != FloatControlValue)
                    {
                        foreach (var renderer in ControlList[i].ControlRenderers)
                        {
                            renderer.GetPropertyBlock(props_);
                            if (this.MultiplyIntOrFloatValue)
                            {
                                if (!ControlList[i].MaterialDatas.ContainsKey(renderer.GetInstanceID()))
                                {
                                    continue;
                                }
                                // Float works the same way: a baseline of 0.5 times a
                                // FloatControlValue of 2 writes 1.
                                props_.SetFloat(ControlList[i].PropertyKeyUid, (float)ControlList[i].MaterialDatas[renderer.GetInstanceID()] * FloatControlValue);
                            }
                            else
                            {
                                props_.SetFloat(ControlList[i].PropertyKeyUid, FloatControlValue);
                            }
                            renderer.SetPropertyBlock(props_);
                        }
                    }
                    floatControlValue_ = FloatControlValue;
                    continue;
                case PropertyType.Vertex:
                    // Vector and color values are always written as they are; the multiply flag
                    // and the baselines do not apply to them.
                    if (vertexControlValue_ != VertexControlValue)
                    {
                        foreach (var renderer in ControlList[i].ControlRenderers)
                        {
                            renderer.GetPropertyBlock(props_);
                            props_.SetVector(ControlList[i].PropertyKeyUid, VertexControlValue);
                            renderer.SetPropertyBlock(props_);
                        }
                    }
                    vertexControlValue_ = VertexControlValue;
                    continue;
                case PropertyType.Color:
                    if (colorControlValue_ != ColorControlValue)
                    {
                        foreach (var renderer in ControlList[i].ControlRenderers)
                        {
                            renderer.GetPropertyBlock(props_);
                            props_.SetColor(ControlList[i].PropertyKeyUid, ColorControlValue);
                            renderer.SetPropertyBlock(props_);
                        }
                    }
                    colorControlValue_ = ColorControlValue;
                    continue;
            }
        }
    }
}
